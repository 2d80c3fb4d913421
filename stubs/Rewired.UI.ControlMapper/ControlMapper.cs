// Stand-in for Rewired's ControlMapper (the controls screen): it shows and hides its object.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
	public class ControlMapper : MonoBehaviour
	{
		public bool isOpen { get { return gameObject.activeSelf; } }

		public void Open() { gameObject.SetActive(true); }

		public void Close(bool save) { gameObject.SetActive(false); }
	}
}
