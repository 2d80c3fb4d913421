/*
 * Tracks whether the pointer is over this UI object, and clears the flag on disable so that a
 * hidden object never keeps reporting hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public bool MouseIsOver;

	public void OnPointerEnter(PointerEventData eventData)
	{
		MouseIsOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		MouseIsOver = false;
	}

	private void OnDisable()
	{
		MouseIsOver = false;
	}
}
