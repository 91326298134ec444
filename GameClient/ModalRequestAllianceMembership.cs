/*
 * A dialog for asking to join one alliance. Show keeps the chosen alliance in a static field and
 * displays the UI. Init fills in the alliance name and a default message, then slides the panel
 * in. "submit" sends the alliance id and the typed message through GameOperations, confirms with
 * an alert and closes; "cancel" only closes.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using UnityEngine;

public class ModalRequestAllianceMembership : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel AllianceName;
    public UIInput MessageInput;

    private static ModalRequestAllianceMembership ActiveInstance;
    /// <summary>
    /// Static so that the alliance given to Show reaches the instance that Init sets up. Init reads
    /// its Name, so Show needs a non-null alliance.
    /// </summary>
    private static AllianceListData cachedData;
    private bool isReady;

    public static void Show(AllianceListData alliance)
    {
        if (ActiveInstance != null)
            return;

        cachedData = alliance;
        // Like the other modals, Show returns early while ActiveInstance is set.
        iManager.DisplayUI("ModalRequestAllianceMembership", -7.6f, false);
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        this.AllianceName.text = cachedData.Name;
        this.MessageInput.text = "I would like to join your Alliance!";

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        // Fades the background to 0.5 alpha, then slides Content in from two screen heights above;
        // input is accepted once the slide starts.
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tp.to = Vector3.zero;
        tp.from = Vector3.up * Screen.height * 2;
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        // Input is cut off first; the UI is removed about 0.5s later, after the slide-out and the
        // fade.
        isReady = false;
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tp.to = Vector3.up * Screen.height * -2;
        tp.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);
        iManager.RemoveUI(_mID);
    }
    public override void ButtonPressed(iButton button)
    {
        if (ActiveInstance != this)
            return;

        if (!isReady)
            return;

        switch (button._TYPE)
        {
            case "submit":
                GameOperations.RequestAllianceMembership(new AllianceMembershipRequestModel{
                    AllianceId = cachedData.AllianceId,
                    Message = MessageInput.text
                });
                // The confirmation is shown right after the request is sent, without waiting for
                // any reply, and the dialog closes in either case.
                iAlert.ShowAlert("Request Sent!", string.Format("A request has been submitted to join {0}! Now you must wait for a high ranking member of the alliance to accept or reject your request.", cachedData.Name), "Okay");
                StartCoroutine(CloseSequence());
                break;
            case "cancel":
                StartCoroutine(CloseSequence());
                break;
        }

    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
