/*
 * A modal that asks the player to confirm opening a locked chest. Show removes any existing
 * instance before creating a new one. Init fades the backdrop in and slides the content down from
 * above the screen; presses are ignored until that sequence ends. A "purchase" press confirms
 * through Account, while any other button only plays a click. Both paths run the close sequence,
 * which removes the UI after its tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Data = TorlaNex.MightAndMayhem.Client.Data;

public class OpenLockedChestConfirmation : iManager
{
    public GameObject Background;
    public GameObject Content;

    bool isReady = false;

    public static OpenLockedChestConfirmation ActiveInstance;
    public static void Show()
    {
        if (ActiveInstance != null)
            RemoveUI(ActiveInstance._mID);

        DisplayUI("OpenLockedChestConfirmation", -4.6f);
    }

    public static void Hide()
    {
        if (ActiveInstance != null)
            RemoveUI(ActiveInstance._mID);
    }

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;
        isReady = false;
        DisplayUtils.SetUIObjectOpacity(Background, 0);
        // The content starts two screen heights above its resting place, the same start point
        // OpenSequence tweens from.
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(OpenSequence());
    }

    IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        // Buttons become usable 0.4 s after Init, while the 0.3 s slide is still finishing.
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * Screen.height * 2;
        yield return new WaitForSeconds(0.2f);

        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.up * Screen.height * -2;
        tpc.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);

        RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button)
    {
        // Clearing isReady on the first accepted press stops repeated clicks during the close
        // animation from confirming twice.
        if (!isReady) return;
        isReady = false;

        switch (button._TYPE)
        {
            case "purchase":
                SoundManager.ExecuteSoundEvent("OnPurchase");
                Account.ConfirmOpeningLockedChest();
                StartCoroutine(CloseSequence());
                break;

            case "cancel":
            default:
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        // Context presses act exactly like normal presses.
        ButtonPressed(button);
    }
}
