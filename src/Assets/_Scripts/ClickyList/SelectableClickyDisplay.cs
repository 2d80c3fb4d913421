/*
 * Shows a selection indicator driven each frame by the target's Selected flag, and forwards Select
 * to whatever action the owning list installed; before that, Select does nothing.
 */
using UnityEngine;

public class SelectableClickyDisplay<T> : BaseClickyDisplay<T> where T : ISelectable
{
	[Header("Selection")]
	public GameObject SelectionIndicator;
	private System.Action selectAction;

	public virtual void Update()
	{
		SelectionIndicator.SetActive(Target != null && Target.Selected);
	}

	public void SetupSelectAction(System.Action action)
	{
		selectAction = action;
	}

	public void Select()
	{
		selectAction?.Invoke();
	}

	public bool Selected
	{
		get
		{
			return Target != null && Target.Selected;
		}
	}
}
