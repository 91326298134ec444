/*
 * Shows a modal asking whether a pending applicant may join the alliance, then sends the accept or
 * reject request and animates itself away. Show stores the applicant in a static field before
 * requesting the UI, and Init reads that field to fill the labels, so Show must run first. Init
 * also subscribes to the acceptance and rejection events, so the modal closes at once when the
 * same account is settled elsewhere; OnClose removes those subscriptions. The isReady flag ignores
 * input until the slide-in is under way and again once closing starts.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using UnityEngine;

public class ModalConfirmAllianceMembershipRequest : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel Name;
    public UILabel Message;
    public UILabel Info;
    public UILabel Trophies;
    public UISprite Flag;

    public static ModalConfirmAllianceMembershipRequest ActiveInstance;

    private static AlliancePendingMemberData cachedData;

    private bool isReady;

    /// <summary>
    /// Returns without storing anything while ActiveInstance is non-null, so a second call cannot
    /// replace the applicant the open modal shows.
    /// </summary>
    public static void Show(AlliancePendingMemberData data)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        cachedData = data;

        DisplayUI(
            "ModalConfirmAllianceMembershipRequest",
            -7.6f,
            false
        );
    }

    /// <summary>
    /// Removes the active modal at once, skipping CloseSequence.
    /// </summary>
    public static void Hide()
    {
        if (ActiveInstance != null)
        {
            iManager.RemoveUI(ActiveInstance._mID);
        }
    }

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;

        GameOperations.OnAllianceMembershipRequestAccepted += OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected += OnAllianceMembershipRequestRejected;

        isReady = false;

        Name.text = cachedData.Name;
        Message.text = cachedData.Message;
        Info.text = string.Format(
            "Allow {0} to join the alliance?",
            cachedData.Name
        );
        Trophies.text = string.Format(
            "{0} {1}",
            LogCharacters.Trophy,
            cachedData.TrophyCount
        );

        DisplayUtils.SetBattleFlagIcon(
            cachedData.FlagId,
            Flag
        );

        DisplayUtils.SetUIObjectOpacity(
            Background,
            0.0f
        );

        // Starts the content twice the screen height above its rest point; on a 1080-high screen
        // that is (0, 2160, 0), the point OpenSequence slides from.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    public override void OnClose()
    {
        base.OnClose();

        GameOperations.OnAllianceMembershipRequestAccepted -= OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected -= OnAllianceMembershipRequestRejected;
    }

    /// <summary>
    /// The background fades to half opacity over 0.25 s. At 0.2 s the content starts a 0.3 s slide,
    /// and input opens at 0.4 s, just before the slide ends at 0.5 s.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(
            Background.gameObject,
            0.25f,
            0.5f
        );

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(
            Content,
            0.3f,
            Vector3.zero
        );

        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * (Screen.height * 2);

        yield return new WaitForSeconds(0.2f);

        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        // Cleared first so further presses during the 0.5 s exit cannot send a second request or
        // start another close.
        isReady = false;

        TweenPosition tpc1 = TweenPosition.Begin(
            Content,
            0.3f,
            Vector3.zero
        );

        tpc1.to = Vector3.up * (Screen.height * -2);
        tpc1.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(
            Background.gameObject,
            0.25f,
            0.0f
        );

        yield return new WaitForSeconds(0.3f);

        iManager.RemoveUI(_mID);
    }

    /// <summary>
    /// Removes the UI immediately, with no exit animation, when the settled account matches the one
    /// shown.
    /// </summary>
    private void OnAllianceMembershipRequestAccepted(AllianceMembershipAcceptanceModel model)
    {
        if (model.AccountId == cachedData.AccountId)
        {
            iManager.RemoveUI(_mID);
        }
    }

    private void OnAllianceMembershipRequestRejected(int accountId)
    {
        if (accountId == cachedData.AccountId)
        {
            iManager.RemoveUI(_mID);
        }
    }

    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        switch (button._TYPE)
        {
            case "accept":
                GameOperations.RequestAcceptAllianceMembershipRequest(cachedData.AccountId);
                break;

            case "reject":
                GameOperations.RequestRejectAllianceMembershipRequest(cachedData.AccountId);
                break;
        }
        // Runs for every button type, so a button that is neither accept nor reject still closes
        // the modal without sending a request.
        StartCoroutine(CloseSequence());
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
