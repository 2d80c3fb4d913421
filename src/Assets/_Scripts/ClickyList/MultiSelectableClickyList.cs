/*
 * Lets several items be selected at once: clicking a row flips its item's Selected flag, and
 * GetMultiSelected collects the flagged items from all of Data, not only the rows on screen.
 */
using System.Collections.Generic;

public class MultiSelectableClickyList<T, D> : SelectableClickyList<T, D> where T : ISelectable where D : SelectableClickyDisplay<T>
{
	// Toggles the clicked row's item without clearing the others.
	public override void SelectDisplay(D display)
	{
		// Blank rows have no target and are ignored.
		if (display.Target == null) { return; }

		lastTargetTouched = display.Target;
		display.Target.Selected = !display.Target.Selected;
	}

	public List<T> GetMultiSelected()
	{
		List<T> selected = new List<T>();
		foreach (T data in Data)
		{
			if (data != null && data.Selected)
			{
				selected.Add(data);
			}
		}
		return selected;
	}
}
