/*
 * Shows a scrolling window of Data in a fixed pool of DisplayCount rows made from Prefab under
 * LayoutGroup. Scroll and Regenerate map row i to Data[ScrollPosition + i], blanking rows past the
 * end, and the mouse wheel scrolls one row per frame. Rows dropped onto each other reach
 * DropDisplay, which hands them to OnDropDisplay for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseClickyList<T, D> : MonoBehaviour, IClickyDropTarget<T> where D : BaseClickyDisplay<T>
{
	[Header("Rows")]
	public D Prefab;
	public LayoutGroup LayoutGroup;
	public int DisplayCount = 10;

	public List<T> Data = new List<T>();
	public List<D> Displays = new List<D>();
	public int ScrollPosition;

	public int ScrollMax
	{
		get
		{
			// With 25 items and 10 rows the window can start anywhere from 0 to 15; fewer items
			// than rows gives 0.
			return Mathf.Max(0, Data.Count - Displays.Count);
		}
	}

	protected virtual void Awake()
	{
		MakeDisplays();
	}

	// Instantiates the rows once, under the LayoutGroup.
	private void MakeDisplays()
	{
		// Only adds rows, so raising DisplayCount grows the pool on the next Regenerate, while
		// lowering it removes none.
		while (Displays.Count < DisplayCount)
		{
			D display = Instantiate(Prefab, LayoutGroup.transform);
			// Owner lets a row's OnDrop accept only rows from the same list.
			display.Owner = this;
			Displays.Add(display);
		}
	}

	public void Scroll(int distance)
	{
		ScrollPosition += distance;
		Regenerate();
	}

	// Row i shows Data[ScrollPosition + i], or nothing past the end.
	public virtual void Regenerate()
	{
		MakeDisplays();
		// Clamping undoes scrolls past either end: at position 15 of 15, Scroll(1) lands back on
		// 15.
		ScrollPosition = Mathf.Clamp(ScrollPosition, 0, ScrollMax);

		for (int i = 0; i < Displays.Count; i++)
		{
			int index = ScrollPosition + i;
			if (index < Data.Count)
			{
				Displays[i].SetTarget(Data[index]);
			}
			else
			{
				Displays[i].SetBlank();
			}
		}
	}

	protected virtual void Update()
	{
		float wheel = Input.mouseScrollDelta.y;
		if (wheel > 0)
		{
			Scroll(-1);
		}
		else if (wheel < 0)
		{
			Scroll(1);
		}
	}

	public void DropDisplay(BaseClickyDisplay<T> dragged, BaseClickyDisplay<T> target)
	{
		// The casts hold for rows this list made, which are all D.
		OnDropDisplay((D)dragged, (D)target);
	}

	protected virtual void OnDropDisplay(D dragged, D target)
	{
	}
}
