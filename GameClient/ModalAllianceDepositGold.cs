/*
 * Runs a modal for depositing gold into the alliance, with the same structure as the gem deposit
 * modal. Init zeroes the input, hides the background and moves the content above the screen before
 * the open animation runs. A static instance field stops duplicates from opening, and a ready flag
 * blocks presses until the slide-in begins. Confirm validates the amount against the account's
 * gold, subtracts it locally, requests the deposit and animates the modal out before removing it.
 */
using UnityEngine;
using System.Collections;

public class ModalAllianceDepositGold : iManager
{
	public GameObject Background;
	public GameObject Content;

    public UIInput AmountInput;

    /// <summary>
    /// Assigned in Init. Show uses it to prevent a second modal, and ButtonPressed uses it to drop
    /// presses from other instances.
    /// </summary>
    static ModalAllianceDepositGold ActiveInstance;
    bool isReady;

	public static void Show()
	{
        if (ActiveInstance != null) return;
        DisplayUI("ModalAllianceDepositGold", -7.6f, false);
	}
	
	public override void Init()
	{
		base.Init();

        ActiveInstance = this;
        AmountInput.text = "0";

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
	}
	
	IEnumerator OpenSequence()
	{
        TweenAlpha.Begin (Background.gameObject, 0.25f, 0.5f);
        
        yield return new WaitForSeconds(0.2f);
        
        var tpc1 = TweenPosition.Begin (Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = (Vector3.up * (Screen.height * 2));

        // Becomes true once the slide-in tween has been started, roughly 0.2 seconds after Init.
        isReady = true;
	}

    IEnumerator CloseSequence()
    {
        // Cleared before the animation, so repeated presses cannot start a second close.
        isReady = false;

        var tpc1 = TweenPosition.Begin (Content, 0.3f, Vector3.zero);
        tpc1.to = (Vector3.up * (Screen.height * -2));
        tpc1.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);
        
        TweenAlpha.Begin (Background.gameObject, 0.25f, 0.0f);
        yield return new WaitForSeconds(0.3f);
        RemoveUI (_mID);
    }
	
	public override void ButtonPressed (iButton button)
	{
        if (ActiveInstance != this) return;
        if (!isReady) return;
        
		switch(button._TYPE)
		{
            case "confirm":
                // Empty or non-numeric input parses as 0 and is rejected below.
                int amount;
                int.TryParse(AmountInput.text, out amount);
                // Zero and negative values are rejected. For example, "-5" parses to -5 and shows
                // this alert.
                if (amount <= 0)
                {
                    iPushAlert.ShowAlert("You must select a value greater than 0.");
                    break;
                }
                
                if (Account.account.Gold < amount)
                {
                    iPushAlert.ShowAlert("Not enough "+TorlaNex.MightAndMayhem.Client.Data.LogCharacters.Gold+".");
                    break;
                }

                // Gold is deducted locally first, then the deposit request is sent.
                Account.Gold -= amount;
                GameOperations.RequestAllianceGoldDeposit(amount);
                StartCoroutine (CloseSequence());
                break;
            case "cancel":
                StartCoroutine (CloseSequence());
                break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
