/*
 * Shows a castle-upgrade modal that can only be left through its purchase button. Show records the
 * completion handler and displays the menu, and does nothing while an instance exists. Awake
 * renders the castle model, hides the background, parks the content off-screen and starts
 * OpenSequence, which fades in, slides the content down and then accepts taps. Taps elsewhere
 * shake the purchase button. Purchase runs CloseSequence, which slides the content away, fades
 * out, calls the handler and closes. Unlock icons show tooltips.
 */
using System;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class ModalUpgradeCastle_Tutorial : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public GameObject PurchaseButton;
    public RawImage CastleContainer;

    public static ModalUpgradeCastle_Tutorial ActiveInstance;
    private bool isReady = false;
    /// <summary>
    /// Static so the instance created by Display can call the handler passed to Show.
    /// </summary>
    private static Action CompletionHandler;

    #region - Public Methods -

    public static void Show(Action completionCallback)
    {
        if (ActiveInstance != null) return;

        CompletionHandler = completionCallback;

        UI_Menu.Display("ModalUpgradeCastle_Tutorial");
    }

    public static void Hide()
    {
        if (ActiveInstance == null) return;
        ActiveInstance.Close();
    }

    #endregion

    #region - UI_Menu Methods -

    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;

        CastleContainer.Render3D((GameObject)Instantiate(Resources.Load("UI/CastleUpgrades/castle_1", typeof(GameObject))));

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        // Starts two screen heights above centre, for example y=2160 on a 1080-high screen, and
        // OpenSequence brings it to zero.
        Content.transform.localPosition = Vector3.up * (float)(Screen.height * 2);
        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(0.3f);

        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        // Cleared first so that further taps, including a second purchase tap, are ignored during
        // the exit.
        isReady = false;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        // Leaves downward to two screen heights below centre, the opposite side from where it
        // entered.
        LeanTween.moveLocal(Content, Vector3.up * (float)(Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);

        yield return new WaitForSeconds(0.2f);

        LeanTween.alpha(Background.gameObject, 0f, 0.25f);

        yield return new WaitForSeconds(0.3f);

        if (CompletionHandler != null)
        {
            CompletionHandler();
        }

        Close();
    }

    #endregion

    public void OnModalTapped()
    {
        if (!isReady) return;

        LeanTween.shakePosition(PurchaseButton, 15f, 0.2f);
    }

    public void OnPurchaseTapped()
    {
        if (!isReady) return;

        SoundManager.ExecuteSoundEvent("OnPurchase");
        StartCoroutine(CloseSequence());
    }

    public void OnCharacterUnlockTapped(GameObject source)
    {
        if (!isReady) return;

        int id = source.GetId();
        // Ids with no metadata entry show no tooltip.
        if (!GameMetadata.Characters.ContainsKey(id)) return;

        Character character = GameMetadata.Characters[id];
        Tooltip.Show(source.transform.position, Localization.GetString(character.GetFlavor(1)), Localization.GetString(character.GetName(1)), Localization.GetString(2587), " ");
    }

    public void OnBattleBoostUnlockTapped(GameObject source)
    {
        if (!isReady) return;

        int id = source.GetId();
        if (!GameMetadata.BattleBoosts.ContainsKey(id)) return;

        BattleBoost boost = GameMetadata.BattleBoosts[id];
        Tooltip.Show(source.transform.position, Localization.GetString(boost.DescriptionId), Localization.GetString(boost.NameId), Localization.GetString(2588), " ");
    }

    public void OnBattleModeUnlockTapped(GameObject source)
    {
        if (!isReady) return;

        int id = source.GetId();

        // Only ids 1 and 2 have a tooltip; any other id shows nothing.
        switch (id)
        {
            case 1:
                Tooltip.Show(source.transform.position, Localization.GetString(2589), Localization.GetString(281), Localization.GetString(2562), " ");
                break;

            case 2:
                Tooltip.Show(source.transform.position, Localization.GetString(2564), Localization.GetString(286), Localization.GetString(2562), " ");
                break;
        }
    }
}
