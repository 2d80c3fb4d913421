// Stand-in for Unity's UnityEngine.UI.Button.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A click (the host's `click`) presses the button if it is active, enabled and interactable.
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !interactable) return;
			onClick.Invoke();
		}
	}
}
