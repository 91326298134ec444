/*
 * Introduces an enemy the first time it is met in battle. Show hands NPCs to the boss-battle
 * dialog and skips enemies already recorded in PlayerPrefs, running the callback at once.
 * Otherwise it stores the CharacterManager and callback in static fields, opens this UI and
 * disables the battle buttons. Init records the enemy as seen and fills the labels, and
 * CloseSequence runs the callback, removes the UI and re-enables box colliders.
 */
using UnityEngine;
using System;
using System.Collections;

public class ModalNewEnemy : iManager
{
    public UILabel Name;
    public UILabel Stats;
    public UILabel Flavor;
    public UILabel Level;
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
    public UISprite NewGraphic;
    public UISprite EnemyGraphic;
    public UISprite Background;
    public UISprite Modal;
    public GameObject Content1;
    public GameObject Content2;
    public GameObject ContinueButton;

    /// <summary>
    /// Starts at 0, so Init shows the first ability's details; a negative value hides them.
    /// </summary>
    private int SelectedAbility;
    /// <summary>
    /// Set by CloseSequence so a second continue or background press cannot start another close and
    /// run the callback twice.
    /// </summary>
    private bool closing = false;
    public static CharacterManager manager;
    public static Action cachedCallbackFunction;

    /// <summary>
    /// A null manager only logs; the callback is not run in that case.
    /// </summary>
    public static void Show( CharacterManager cm, Action callbackFunction )
    {
        if (cm == null)
        {
            DisplayUtils.LogError("ModalNewEnemy.Show : Character Manager is null.");
            return;
        }

        if (cm.CachedCharacter.GetBaseCharacter().IsNPC)
        {
            ModalBossBattle.Show(cm, callbackFunction);
            return;
        }

        // Init writes this key, so once an enemy's dialog has opened, later calls skip it and run
        // the callback immediately.
        if (PlayerPrefs.HasKey("NE_" + cm.CachedCharacter.CharacterID))
        {
            if (callbackFunction != null)
                callbackFunction();
            return;
        }

        manager = cm;
        cachedCallbackFunction = callbackFunction;
        DisplayUI("ModalNewEnemy", -4.6f, false);
        BattleManager.Instance.DisableButtons();
    }

    public override void Init()
    {
        base.Init();
        closing = false;

        if (manager == null)
        {
            DisplayUtils.LogError("ModalNewEnemy.Init : CharacterManager(manager) is null.");
            RemoveUI(_mID);
            return;
        }

        Background.alpha = 0f;
        Modal.alpha = 0f;

        Content1.transform.localPosition = Vector3.up * Screen.height * 2;
        Content2.transform.localPosition = Vector3.up * Screen.height * 2;

        // The enemy is marked as seen when the dialog opens, not when it is dismissed.
        PlayerPrefs.SetInt("NE_" + manager.CachedCharacter.CharacterID, 1);

      
        Name.text = manager.CachedCharacter.GetName();
        Flavor.text = manager.CachedCharacter.GetEvolutionData().Flavor;
        // Levels above 100 show as "?", so level 120 reads "Level ?".
        Level.text = string.Format("Level {0}", (manager.CachedCharacter.Level <= 100) ? manager.CachedCharacter.Level.ToString() : "?");
        Stats.text = (DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Defense) + " "
            + Mathf.FloorToInt(manager.Defense) + "  "
            + DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Offense)
            + Mathf.FloorToInt(manager.Offense));
        DisplayUtils.SetCharacterBanner(manager.CachedCharacter.CharacterID,manager.CachedCharacter.Evolution, Banner);

        var abilities = manager.CachedCharacter.GetEvolutionData().Abilities;

        if (abilities.Length > 0)
        {
            var ability = abilities[0];
            // A positive AP cost shows as, for example, "3AP"; a cost of 0 or less is labelled
            // "Trait".
            Ability1AP.text = (ability.APCost > 0) ? ability.APCost + "AP" : "Trait";
            DisplayUtils.SetAbilityIcon(abilities[0], Ability1);
        }
        if (abilities.Length > 1)
        {
            var ability = abilities[1];
            Ability2AP.text = (ability.APCost > 0) ? ability.APCost + "AP" : "Trait";
            DisplayUtils.SetAbilityIcon(abilities[1], Ability2);
        }

        if (abilities.Length > 2)
        {
            var ability = abilities[2];
            Ability3AP.text = (ability.APCost > 0) ? ability.APCost + "AP" : "Trait";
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

    /// <summary>
    /// Hides the details for a negative index and logs for one past the ability count. Offense and
    /// defense come from the manager, not the cached character. The selector moves only for indices
    /// 0 to 2.
    /// </summary>
    private void UpdateSelectedAbility()
    {
        if (SelectedAbility < 0)
        {
            SelectedAbilityName.enabled = false;
            SelectedAbilityDescription.enabled = false;
            SelectedAbilitySelector.enabled = false;
        }
        else
        {
            var abilities = manager.CachedCharacter.GetEvolutionData().Abilities;
            if (abilities.Length <= SelectedAbility || abilities.Length == 0)
            {
                DisplayUtils.LogError("BarracksMenu.UpdateSelectedAbility : Character contains no ability at position [" + SelectedAbility + "]");
                return;
            }
            SelectedAbilityName.enabled = true;
            SelectedAbilityDescription.enabled = true;
            SelectedAbilitySelector.enabled = true;

            var selAbility = abilities[SelectedAbility];

            SelectedAbilityName.text = selAbility.Name;
            SelectedAbilityDescription.text = selAbility.GetDescription(manager.Offense,manager.Defense);

            if (SelectedAbility == 0)
                SelectedAbilitySelector.transform.localPosition = Ability1.transform.parent.localPosition;
            if (SelectedAbility == 1)
                SelectedAbilitySelector.transform.localPosition = Ability2.transform.parent.localPosition;
            if (SelectedAbility == 2)
                SelectedAbilitySelector.transform.localPosition = Ability3.transform.parent.localPosition;
        }

    }

    /// <summary>
    /// Fades the background to full and the modal layer to half opacity, then slides both panels
    /// down from two screen heights above over 0.3 seconds. Continue stays hidden until 0.7 seconds
    /// in.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        ContinueButton.SetActive(false);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0.5f);

        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * Screen.height * 2;

        yield return new WaitForSeconds(0.5f);

        ContinueButton.SetActive(true);
    }

    private IEnumerator CloseSequence()
    {
        // A repeat call returns at once, so only the first close animates, runs the callback and
        // removes the UI.
        if (closing) yield break;
        closing = true;
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        TweenAlpha.Begin(Modal.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);

        // The callback runs before the UI is removed and before the colliders are re-enabled.
        if (cachedCallbackFunction != null)
            cachedCallbackFunction();

        RemoveUI(_mID);

        //Re-Enable any boxCollider 
        var bc = FindObjectsOfType(typeof(BoxCollider)) as BoxCollider[];
        foreach (var i in bc)
        {
            if (i != null)
            {
                i.enabled = true;
            }
        }
    }

    /// <summary>
    /// There is no ready flag here. Continue is hidden while the dialog opens, but modal and
    /// ability presses act at any time. Every press plays the click sound, including unhandled
    /// types.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        switch (button._TYPE)
        {
            case "abilityNode":
                SetSelectedAbility(button._ID);
                break;
            case "modal":
            case "continue":
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
