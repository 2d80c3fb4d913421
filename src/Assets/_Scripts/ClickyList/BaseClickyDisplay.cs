using UnityEngine;
using UnityEngine.EventSystems;

public interface IClickyDropTarget<T>
{
	void DropDisplay(BaseClickyDisplay<T> dragged, BaseClickyDisplay<T> target);
}

public class BaseClickyDisplay<T> : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
	public T Target { get; set; }

	// The list that made this row; it is told when another of its rows is dropped here.
	public IClickyDropTarget<T> Owner { get; set; }

	// How far the pointer has dragged this row (0 when not dragging).
	public float DragDistance { get; private set; }

	public virtual void SetTarget(T target)
	{
		Target = target;
	}

	public virtual void SetBlank()
	{
		Target = default;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		DragDistance = Vector2.Distance(eventData.pressPosition, eventData.position);
	}

	public void OnDrag(PointerEventData eventData)
	{
		DragDistance = Vector2.Distance(eventData.pressPosition, eventData.position);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		DragDistance = 0f;
	}

	public void OnDrop(PointerEventData eventData)
	{
		if (eventData.pointerDrag == null) { return; }

		BaseClickyDisplay<T> dragged = eventData.pointerDrag.GetComponent<BaseClickyDisplay<T>>();
		if (dragged != null && dragged != this && Owner != null && dragged.Owner == Owner)
		{
			Owner.DropDisplay(dragged, this);
		}
	}
}
