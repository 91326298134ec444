/*
 * Confirms the choice of a starting character by showing its name and banner. It then reports the
 * choice to SelectStartingCharactersMenu, or on cancel sets the tap controller's TapsEnabled back
 * to true. Show caches the character statically and Init reads it, so Show must run first. Input
 * is ignored until 0.4 s into the opening and again once the close animation starts.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using UnityEngine;

public class ModalConfirmStartingCharacter : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel Name;
    public UISprite Banner;

    public static ModalConfirmStartingCharacter ActiveInstance;

    private static CharacterData cachedCharacter;

    private bool isReady;

    /// <summary>
    /// Does nothing while an instance is active, which keeps the cached character tied to the open
    /// modal.
    /// </summary>
    public static void Show(CharacterData character)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        cachedCharacter = character;

        DisplayUI(
            "ModalConfirmStartingCharacter",
            -4.6f,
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

        isReady = false;

        Name.text = cachedCharacter.GetName();
        DisplayUtils.SetCharacterBanner(
            cachedCharacter.CharacterID,
            cachedCharacter.Evolution,
            Banner
        );

        DisplayUtils.SetUIObjectOpacity(
            Background,
            0.0f
        );

        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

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
        // Cleared first so a second press during the 0.5 s exit cannot report the choice twice or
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

    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
        {
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        // Types other than choose, modal and cancel play the click sound but leave the modal open.
        switch (button._TYPE)
        {
            case "choose":
                SelectStartingCharactersMenu.ActiveInstance.OnCharacterSelected(cachedCharacter.CharacterID);
                StartCoroutine(CloseSequence());
                break;

            case "modal":
            case "cancel":
                SelectStartingCharacter_TapController.TapsEnabled = true;
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
