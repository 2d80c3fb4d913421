/*
 * Renders one TV guide row as text for its channel wrapper and turns taps into select, switch or
 * close actions.
 */
using UnityEngine;
using TMPro;

public class TVGuideEntry : SelectableClickyDisplay<TVGuideChannelWrapper>
{
	[Header("Object References")]
	public TextMeshProUGUI Text;

	private const string empty = "";
	private const string scrambleName = "??????";
	private const string numberFormat = "00";
	private const string space = " ";

	private FakeTVTuner tuner;

	public override void SetTarget(TVGuideChannelWrapper target)
	{
		Target = target;

		if (target == null)
		{
			SetBlank();
			return;
		}

		if (target.Channel == null)
		{
			// A slot with no channel shows only its two-digit list index, so 5 becomes "05".
			Text.text = target.DefaultNumber.ToString(numberFormat);
			return;
		}

		// Unplayable channels hide their name behind the scramble text, and unlisted ones drop the
		// number prefix; channel 3 named News shows "03 News".
		string name = target.Channel.Playable ? target.Channel.Name : scrambleName;
		string number = target.Channel.Unlisted ? empty : (target.Channel.Number.ToString(numberFormat) + space);
		Text.text = number + name;
	}

	public override void SetBlank()
	{
		Target = null;
		Text.text = empty;
	}

	private void Start()
	{
		tuner = GameObject.FindObjectOfType<FakeTVTuner>();
	}

	public override void Update()
	{
		base.Update();

		if (Target != null)
		{
			if (Target.Selected)
			{
				// The "Drag" text stays until the next SetTarget rewrites the row.
				if (DragDistance > 100f)
				{
					Text.text = "Drag";
				}
			}
		}
	}

	public void PlayChannel()
	{
		if (Target != null)
		{
			int number = Target.GetNumber();
			// The first tap on another channel only selects it, and a second tap switches the
			// tuner; tapping the channel already playing returns to the overlay.
			if (tuner.currentChannelNumber == number)
			{
				Menus.SwitchPage(MenuPage.OVERLAY);
			}
			else if (Selected)
			{
				tuner.SwitchChannel(number);
			}
			else
			{
				Select();
			}
		}
	}
}
