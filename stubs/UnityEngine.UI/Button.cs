// Stand-in for Unity's UnityEngine.UI.Button.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		/// <summary>
		/// Unlike Unity's Button, nothing here reacts to a click or a submit; onClick runs only
		/// when code invokes it.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
