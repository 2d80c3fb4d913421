// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (what the host fills in for a click or a drag).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerDrag { get; set; }
		public InputButton button { get; set; }
	}
}
