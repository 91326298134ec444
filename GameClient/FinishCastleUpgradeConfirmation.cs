/*
 * Offers to finish the running castle upgrade at once for gems. Show stores the completion
 * callback statically and opens the screen. Init shows the next castle level's icon and starts
 * UpdateCastleInfo, which refreshes the gem cost, remaining time and progress bar every frame. The
 * polling loop closes the screen whenever CastleUpgrading reads false, whatever caused it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class FinishCastleUpgradeConfirmation : iManager
{
    public UISprite Icon;
    public UILabel Description;
    public UILabel PurchaseCost;
    public UILabel ProgressTime;
    public UISlider ProgressBar;

	static System.Action purchaseCompletionCallback;

    public static void Show(System.Action completionCallback)
	{
        purchaseCompletionCallback = completionCallback;
		DisplayUI("FinishCastleUpgradeConfirmation", -6.6f, false);
	}


	
    public override void Init()
	{
		base.Init();
		// The icon shows the level being built, so a CastleLevel of 3 displays level 4.
		DisplayUtils.SetCastleIcon((int)Account.CastleLevel + 1, Icon);
		StartCoroutine(UpdateCastleInfo());
	}
	
	IEnumerator UpdateCastleInfo()
	{
		while(true)
		{
			// Polling every frame keeps the cost and timer live; once no upgrade is running the
			// screen removes itself and the coroutine ends.
			if(Account.account.CastleUpgrading)
			{
				Description.text = "Finish now for " + Account.account.FinishCastleUpgradeCost.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + "?";
				PurchaseCost.text = Account.account.FinishCastleUpgradeCost.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems);
				ProgressTime.text = DisplayUtils.ConvertSecondsToTimeString(Account.GetCastleUpgradeCompletionTimeInSeconds());
				ProgressBar.sliderValue = Account.GetCastleUpgradeCompletionTimeAsRatio();
				yield return null;
			}
			else
			{
				RemoveUI(_mID);
				yield break;
			}
		}
	}
	
	public override void ButtonPressed(iButton button)
	{
        switch(button._TYPE)
		{
	        case "purchase":
	            // The sound and callback happen only when FinishCastleUpgrade returns true; on
	            // false nothing changes and the dialog stays open.
	            if(Account.FinishCastleUpgrade())
				{
					SoundManager.ExecuteSoundEvent("Purchase");
					if(purchaseCompletionCallback != null) purchaseCompletionCallback();
				}
	            break;
	        case "closeButton":
				SoundManager.ExecuteSoundEvent("MenuClick");
				RemoveUI(_mID);
	            break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
	
	
}
