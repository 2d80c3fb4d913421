// Stand-in for TextMesh Pro's TMP_InputField: an editable text; the host types into it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		// Setting the text raises onValueChanged when it changes, as in TextMesh Pro.
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (value == m_Text) return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
