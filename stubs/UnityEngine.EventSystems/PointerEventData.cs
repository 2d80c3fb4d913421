// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (what the host fills in for a click or a drag).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerDrag { get; set; }
	}
}
