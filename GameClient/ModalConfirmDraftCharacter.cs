/*
 * Shows a drafting confirmation for one character: name, floored defense and offense, flavor text,
 * banner and up to three ability icons, plus a panel describing the selected ability. Show caches
 * the character statically before requesting the UI, and Init reads it, so Show must come first.
 * Ability taps set SelectedAbility and redraw the panel through UpdateSelectedAbility. Choosing
 * reports the character ID to CharacterDraftMenu, and cancelling sets the draft tap controller's
 * TapsEnabled back to true; both end in CloseSequence. No ready flag gates presses, so buttons
 * respond even during the open and close animations.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections;
using UnityEngine;

public class ModalConfirmDraftCharacter : iManager
{
    public UILabel Name;
    public UILabel Stats;
    public UILabel Flavor;
    public UILabel Ability1AP;
    public UILabel Ability2AP;
    public UILabel Ability3AP;

    public UILabel SelectedAbilityName;
    public UILabel SelectedAbilityDescription;

    public UISprite SelectedAbilitySelector;

    public UISprite Ability1;
    public UISprite Ability2;
    public UISprite Ability3;
    public UISprite Banner;

    public UISprite Background;
    public UISprite Modal;

    public GameObject Content1;
    public GameObject Content2;

    /// <summary>
    /// Index into GetAbilities(). It defaults to 0, so the first ability is described on opening; a
    /// negative value hides the name, description and selector.
    /// </summary>
    private int SelectedAbility;

    public static ModalConfirmDraftCharacter ActiveInstance;

    private static CharacterData cachedCharacterData;

    public static void Show(CharacterData character)
    {
        if (ActiveInstance != null)
        {
            return;
        }

        cachedCharacterData = character;

        DisplayUI("ModalConfirmDraftCharacter", -4.6f, false);
    }

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;

        var meta = cachedCharacterData.GetMetadata();
        var evo = cachedCharacterData.GetEvolution();
        var abilities = cachedCharacterData.GetAbilities();

        Name.text = evo.Name;
        // Mathf.Floor drops fractions before display, so a defense of 12.7 shows as 12.
        Stats.text = DisplayUtils.GetStatIcon(StatTypes.Physique) + " " + Mathf.Floor(cachedCharacterData.GetDefense()).ToString() + " " + DisplayUtils.GetStatIcon(StatTypes.Primal) + " " + Mathf.Floor(cachedCharacterData.GetOffense()).ToString();
        Flavor.text = evo.Flavor;
        DisplayUtils.SetCharacterBanner(cachedCharacterData.CharacterID, cachedCharacterData.Evolution, Banner);

        Background.alpha = 0;
        Modal.alpha = 0;
        Content1.transform.localPosition = Vector3.up * (Screen.height * 2);
        Content2.transform.localPosition = Vector3.up * (Screen.height * 2);

        // Each slot is filled only if the character has that many abilities; unfilled slots keep
        // whatever the prefab holds.
        if (abilities.Length > 0)
        {
            var ability = abilities[0];

            // A positive cost shows as, for example, "3AP"; a cost of 0 or below is labelled
            // Trait.
            Ability1AP.text = (ability.APCost > 0) ? ability.APCost.ToString() + "AP" : "Trait";
            DisplayUtils.SetAbilityIcon(abilities[0], Ability1);
        }

        if (abilities.Length > 1)
        {
            var ability = abilities[1];

            Ability2AP.text = (ability.APCost > 0) ? ability.APCost.ToString() + "AP" : "Trait";
            DisplayUtils.SetAbilityIcon(abilities[1], Ability2);
        }

        if (abilities.Length > 2)
        {
            var ability = abilities[2];

            Ability3AP.text = (ability.APCost > 0) ? ability.APCost.ToString() + "AP" : "Trait";
            DisplayUtils.SetAbilityIcon(abilities[2], Ability3);
        }

        UpdateSelectedAbility();
        StartCoroutine(OpenSequence());
    }

    private void SetSelectedAbility(int val)
    {
        SelectedAbility = val;
        UpdateSelectedAbility();
    }

    private void UpdateSelectedAbility()
    {
        if (SelectedAbility < 0)
        {
            SelectedAbilityName.enabled = false;
            SelectedAbilityDescription.enabled = false;
            SelectedAbilitySelector.enabled = false;
            return;
        }

        var abilities = cachedCharacterData.GetAbilities();
        // An index past the end logs and returns without touching the labels, so the previous
        // selection stays on screen.
        if (abilities.Length <= SelectedAbility || abilities.Length == 0)
        {
            DisplayUtils.LogError("BarracksMenu.UpdateSelectedAbility : Character contains no ability at position [" + SelectedAbility.ToString() + "]");
            return;
        }

        SelectedAbilityName.enabled = true;
        SelectedAbilityDescription.enabled = true;
        SelectedAbilitySelector.enabled = true;

        Ability ability = abilities[SelectedAbility];

        SelectedAbilityName.text = ability.Name;
        SelectedAbilityDescription.text = ability.GetDescription(cachedCharacterData.GetOffense(), cachedCharacterData.GetDefense());

        // The selector moves to the parent of the matching icon. Only indices 0 to 2 have icons,
        // so a valid higher index updates the text but leaves the selector where it was.
        if (SelectedAbility == 0)
        {
            SelectedAbilitySelector.transform.localPosition = Ability1.transform.parent.localPosition;
        }

        if (SelectedAbility == 1)
        {
            SelectedAbilitySelector.transform.localPosition = Ability2.transform.parent.localPosition;
        }

        if (SelectedAbility == 2)
        {
            SelectedAbilitySelector.transform.localPosition = Ability3.transform.parent.localPosition;
        }
    }

    /// <summary>
    /// Fades the background to full and the modal layer to 0.75 opacity, then at 0.2 s slides both
    /// content groups down from twice the screen height over 0.3 s.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * (Screen.height * 2);

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * (Screen.height * 2);
    }

    private IEnumerator CloseSequence()
    {
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * (Screen.height * -2);
        tpc1.from = Vector3.zero;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * (Screen.height * -2);
        tpc2.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0);

        yield return new WaitForSeconds(0.3f);

        // Runs 0.5 s after the close begins, once both fades have finished.
        iManager.RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button)
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        switch (button._TYPE)
        {
            case "abilityNode":
                // The button's _ID is used as the ability index, so an out-of-range _ID reaches
                // the logging branch of UpdateSelectedAbility.
                SetSelectedAbility(button._ID);
                break;

            case "choose":
                // Choosing does not set TapsEnabled; only the modal and cancel path does.
                CharacterDraftMenu.ActiveInstance.OnCharacterSelected(cachedCharacterData.CharacterID);
                StartCoroutine(CloseSequence());
                break;

            case "modal":
            case "cancel":
                SelectDraftCharacter_TapController.TapsEnabled = true;
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
