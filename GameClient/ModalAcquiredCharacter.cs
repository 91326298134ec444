/*
 * Shows a modal that sums up an owned character: the evolution name, floored defense and offense,
 * a banner, up to three ability icons, and details of the selected ability. Show stores the
 * character in a static field and opens the UI. Init runs afterwards and reads that field, so Show
 * has to come first. Pressing an ability icon moves the selection. The other buttons open the
 * barracks on this character or close the modal.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalAcquiredCharacter : iManager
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

    /// <summary>
    /// Static so that Show can hand the chosen character to the instance Init builds. It stays set
    /// after the modal closes.
    /// </summary>
    static CharacterData CurrentCharacter;
    /// <summary>
    /// Index into the character's ability array, starting at the first ability. Any negative value
    /// hides the selection labels and the marker.
    /// </summary>
    int SelectedAbility = 0;
	GameObject ActiveModal;

	public static void Show(int characterId)
	{
		// Only characters in the account's collection can be shown. For any other ID the method
		// logs and opens nothing.
		if (!Account.Characters.ContainsKey(characterId))
		{
			DisplayUtils.LogError("ModalHireCharacter.Init : Invalid Character Id ["+characterId+"] - Does not exist in Barracks.");
			return;
		}

        CurrentCharacter = Account.Characters[characterId];
        DisplayUI("ModalAcquiredCharacter", -1.6f, false);
	}
	
	public override void Init ()
	{
		base.Init();
		
		if(ActiveModal != null)
		{
			RemoveUI (_mID);
		}
		ActiveModal = gameObject;
		
		// With no character there is nothing to display, so the modal removes itself.
		if(CurrentCharacter == null)
		{
		    DisplayUtils.LogError("ModalHireCharacter.Init : Character is null.");
			RemoveUI (_mID);
			return;
		}

        var evolution = CurrentCharacter.GetEvolution();
        var abilities = CurrentCharacter.GetAbilities();

        Description.text = evolution.Name;
        // Both stats are floored, so a defense of 12.7 shows as 12.
        Stats.text = DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Defense) + " "
                     + Mathf.FloorToInt(CurrentCharacter.GetDefense()) + "  "
                     + DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.Offense)
                     + Mathf.FloorToInt(CurrentCharacter.GetOffense());

        DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, 1, Banner);

        // An icon is filled only when the character has that many abilities. Slots past the array
        // length are left untouched.
        if (abilities.Length > 0) DisplayUtils.SetAbilityIcon(abilities[0], Ability1);
        if (abilities.Length > 1) DisplayUtils.SetAbilityIcon(abilities[1], Ability2);
        if (abilities.Length > 2) DisplayUtils.SetAbilityIcon(abilities[2], Ability3);

        UpdateSelectedAbility();
	}

    void SetSelectedAbility(int val)
    {
        SelectedAbility = val;
        UpdateSelectedAbility();
    }
    void UpdateSelectedAbility()
    {
        if (SelectedAbility < 0)
        {
            SelectedAbilityName.enabled = false;
            SelectedAbilityDescription.enabled = false;
            SelectedAbilitySelector.enabled = false;
            return;
        }
        
        var abilities = CurrentCharacter.GetAbilities();
        // An index past the end logs an error and leaves the previous labels and marker unchanged.
        if (abilities.Length <= SelectedAbility || abilities.Length == 0)
        {
            DisplayUtils.LogError("BarracksMenu.UpdateSelectedAbility : Character contains no ability at position [" + SelectedAbility + "]");
            return;
        }
        SelectedAbilityName.enabled = true;
        SelectedAbilityDescription.enabled = true;
        SelectedAbilitySelector.enabled = true;

        var ability = abilities[SelectedAbility];
        SelectedAbilityName.text = ability.Name;
        SelectedAbilityDescription.text = ability.GetDescription(CurrentCharacter.GetOffense(), CurrentCharacter.GetDefense());

        // The marker moves to the parent position of the matching icon. Only indices 0 to 2 move
        // it.
        if (SelectedAbility == 0) SelectedAbilitySelector.transform.localPosition = Ability1.transform.parent.localPosition;
        if (SelectedAbility == 1) SelectedAbilitySelector.transform.localPosition = Ability2.transform.parent.localPosition;
        if (SelectedAbility == 2) SelectedAbilitySelector.transform.localPosition = Ability3.transform.parent.localPosition;
    }

	public override void ButtonPressed (iButton button)
	{	
		switch(button._TYPE)
		{
		    case "abilityNode":
                // The button's ID is used directly as the ability index.
                SetSelectedAbility(button._ID);
			    break;
		    case "viewInBarracks":
                // Stores this character as BarracksMenu's default target before opening it.
                BarracksMenu.DefaultCharacterTarget = CurrentCharacter.CharacterID;
                BarracksMenu.Show();
			    break;
			case "closeButton":
			    RemoveUI (_mID);
				break;
			case "modal":
			    RemoveUI (_mID);
				break;
		}
	}

	public override void ButtonContextPressed (iButton button)
	{
		// Context presses behave exactly like normal presses.
		ButtonPressed (button);
	}
}
