/*
 * A press down shows the next account tip in an alert titled with its 1-based position, such as
 * "Quick Tip 3 of 10" for index 2.
 */
using UnityEngine;

public class iQuickTip : iButton
{
	public override void OnPress (bool isPressed)
	{
		if (!isPressed)
			return;

		iQuickTip.ShowRandomQuickTip ();
	}

	public static void ShowRandomQuickTip ()
	{
		int tipIndex = Account.NextTip;

		iAlert.ShowAlert ("Quick Tip " + (tipIndex + 1).ToString () + " of " + Account.TotalTips.ToString (), Account.GetTip (tipIndex), DisplayUtils.GetRandomResponse ());
	}
}
