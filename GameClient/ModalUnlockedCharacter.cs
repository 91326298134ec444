/*
 * Detail modal for a newly unlocked character. Show validates the id and stores a new
 * CharacterData at the account's starting level in a static field. Init fills in the evolution
 * name, floored defense and offense stats, banner and up to three ability icons. Pressing an
 * "abilityNode" button selects that ability by its _ID, which shows its name and description and
 * moves the selector onto its icon.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalUnlockedCharacter : iManager 
{
    public UISprite Banner;
    public UILabel Description;
    public UILabel Stats;

    public UILabel SelectedAbilityName;
    public UILabel SelectedAbilityDescription;
    public UISprite SelectedAbilitySelector;

    public UISprite Ability1;
    public UISprite Ability2;
    public UISprite Ability3;

    private static CharacterData CurrentCharacter;

    /// <summary>
    /// Index into GetAbilities. It starts at 0, but nothing is shown until a button sets it,
    /// because Init never calls UpdateSelectedAbility.
    /// </summary>
    private int SelectedAbility;

    public static void Show(int characterId)
    {
        if(GameMetadata.Characters.ContainsKey(characterId) == false)
        {
            DisplayUtils.LogError("ModalHireCharacter.Init : Invalid Character Id [" + characterId.ToString() + "]");
            return;
        }

        CurrentCharacter = new CharacterData(characterId, Account.CharacterStartingLevel, 1);
        DisplayUI("ModalUnlockedCharacter", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();

        if (CurrentCharacter == null)
        {
            DisplayUtils.LogError("ModalHireCharacter.Init : Character is null.");
            RemoveUI(_mID);
            return;
        }

        Evolution ev = CurrentCharacter.GetEvolution();
        Ability[] abils = CurrentCharacter.GetAbilities();

        Description.text = ev.Name;
        // Stats are floored for display. Defense 12.7 and offense 9.2 give the defense icon, a
        // space, "12", two spaces, then the offense icon and "9" with no space.
        Stats.text = DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Defense) + " " + Mathf.FloorToInt(CurrentCharacter.GetDefense()).ToString() +
                        "  " + DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Offense) + Mathf.FloorToInt(CurrentCharacter.GetOffense()).ToString();

        // Right now we only have one region, but in the future when there are more regions we'd need to pass in our 
        // current focused region Id.
        DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, 1, Banner);

        // Abilities beyond the third get no icon. With fewer than three abilities, the remaining
        // sprites keep whatever the prefab shows.
        if(abils.Length > 0)
        {
            DisplayUtils.SetAbilityIcon(abils[0], Ability1);
        }

        if(abils.Length > 1)
        {
            DisplayUtils.SetAbilityIcon(abils[1], Ability2);
        }

        if(abils.Length > 2)
        {
            DisplayUtils.SetAbilityIcon(abils[2], Ability3);
        }
    }

    private void SetSelectedAbility(int val)
    {
        SelectedAbility = val;
        UpdateSelectedAbility();
    }

    private void UpdateSelectedAbility()
    {
        // Handle invalid selection behaviors.
        if (SelectedAbility < 0)
        {
            // A negative index hides the ability text instead of selecting an ability.
            SelectedAbilityName.enabled = false;
            SelectedAbilityDescription.enabled = false;
            return;
        }

        Ability[] abilities = CurrentCharacter.GetAbilities();
        // An index past the end logs an error and leaves the previous name, description and
        // selector in place; for example, index 2 fails when there are two abilities.
        if(abilities.Length <= SelectedAbility || abilities.Length == 0)
        {
            DisplayUtils.LogError("BarracksMenu.UpdateSelectedAbility : Character contains no ability at position [" + SelectedAbility.ToString() + "]");
            return;
        }

        SelectedAbilityName.enabled = true;
        SelectedAbilityDescription.enabled = true;

        Ability selected = abilities[SelectedAbility];

        SelectedAbilityName.text = selected.Name;
        // The description is built from the character's current offense and defense.
        SelectedAbilityDescription.text = selected.GetDescription(CurrentCharacter.GetOffense(), CurrentCharacter.GetDefense());

        // Only indices 0 to 2 have a sprite to move to. A valid higher index updates the text but
        // leaves the selector where it was.
        if(SelectedAbility == 0)
        {
            SelectedAbilitySelector.transform.localPosition = Ability1.transform.localPosition;
        }

        if(SelectedAbility == 1)
        {
            SelectedAbilitySelector.transform.localPosition = Ability2.transform.localPosition;
        }

        if(SelectedAbility == 2)
        {
            SelectedAbilitySelector.transform.localPosition = Ability3.transform.localPosition;
        }
    }

    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "abilityNode":
                SetSelectedAbility(button._ID);
                break;

            case "viewInShop":
                break;

            case "modal":
            case "closeButton":
                RemoveUI(_mID);
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
