// Stand-in for Unity's UnityEngine.EventSystems pointer and drag handler interfaces (the host calls them).
namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
