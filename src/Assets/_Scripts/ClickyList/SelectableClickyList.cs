/*
 * Adds single selection to a clicky list. Selection is stored as a flag on each data item rather
 * than on the displays, and each display's tap is routed back through SelectDisplay to
 * SingleSelect.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectableClickyList<T, D> : BaseClickyList<T, D> where T : ISelectable where D : SelectableClickyDisplay<T>
{
	[Header("Selection")]
	public bool SingleSelectCanDeselect;
	protected T lastTargetTouched;

	public override void Regenerate()
	{
		base.Regenerate();

		foreach (D display in Displays)
		{
			// Each closure captures the display of its own iteration, and Regenerate rewires all
			// of them every time it runs.
			display.SetupSelectAction(() => { SelectDisplay(display); });
		}
	}

	public virtual void SelectDisplay(D display)
	{
		SingleSelect(display);
	}

	public void SingleSelect(D display)
	{
		Debug.Log("SingleSelect Display");

		int size = Data.Count;
		// This is read before the loop clears every flag. With SingleSelectCanDeselect on, tapping
		// the selected item leaves nothing selected; otherwise that item stays selected. A blank
		// display only clears all flags.
		bool shouldDeselect = display.Target != null && display.Target.Selected;

		for (int i = 0; i < size; i++)
		{
			var data = Data[i];
			if (data == null) { continue; }

			data.Selected = false;
		}

		if (display.Target != null)
		{
			lastTargetTouched = display.Target;

			if (!SingleSelectCanDeselect || !shouldDeselect)
			{
				display.Target.Selected = true;
			}
		}
	}

	public void SingleSelect(T target)
	{
		Debug.Log("SingleSelect Target");

		int size = Data.Count;
		for (int i = 0; i < size; i++)
		{
			var data = Data[i];
			if (data == null) { continue; }

			if (data.Equals(target))
			{
				lastTargetTouched = data;
				data.Selected = true;
			}
			else
			{
				data.Selected = false;
			}
		}
	}

	/// <summary>
	/// Returns the first selected item in list order, or default when none is selected.
	/// </summary>
	public T GetSelected()
	{
		int size = Data.Count;
		for (int i = 0; i < size; i++)
		{
			var data = Data[i];
			if (data.Selected)
			{
				return data;
			}
		}

		return default;
	}
}
