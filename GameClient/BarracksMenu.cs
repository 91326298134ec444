/*
 * Drives the barracks screen. It builds a grid of slots for owned characters, plus unowned ones
 * the castle level allows, and shows the selected character's stats, ability text and equipped
 * items. Init stores this instance in ActiveInstance and subscribes to Account change events;
 * OnClose clears it and unsubscribes, so the two must stay paired. Account events refresh the
 * detail text only when they concern the selected node, while barracks changes rebuild the grid
 * through RegisterEventPump. Button presses dispatch on each button's _TYPE string, which
 * RebuildBarracks assigns to the slots it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;



//---------------------------------------------------------------------------------------\\
public class BarracksMenu : iManager
{
    /// <summary>
    /// Cloned once per slot; Init hides it, and each clone copies its parent, local position and
    /// scale.
    /// </summary>
    public GameObject template_CharacterSlot;
	/// <summary>
	/// Its objects array is what RebuildBarracks destroys and replaces, and what
	/// GetCharacterNodeForBarracksId searches.
	/// </summary>
	public nui_AutoSizedGridOrdered grid_Barracks;

	public UILabel BarracksCapacity;

	public BarracksCharacterPanel CharacterInfoPanel;

	public UILabel LevelCap;

	public UILabel SelectedAbilityName;
	public UILabel SelectedAbilityDescription;

	public UILabel SelectedItemName;
	public UILabel SelectedItemKeyword;
	public UILabel SelectedItemDescription;

	/// <summary>
	/// Static, so the chosen ability index (0 to 2) carries over to the next opening of the menu;
	/// it indexes the selected character's ability list directly.
	/// </summary>
	private static int SelectedAbility = 0;
	/// <summary>
	/// Static equip slot index (0 to 2), compared against EquippedItems.Count and ItemSlots() for
	/// the selected character.
	/// </summary>
	private static int SelectedItem = 0;

	//-----------------------------------------------------------------------------------\\
	private iSelectableButton SelectedCharacterNode;
	
	//Ability Select Buttons
	public iSelectableButton Ability1Node;
	public iSelectableButton Ability2Node;
	public iSelectableButton Ability3Node;

	//Item Select Buttons
	public iSelectableButton Item1Node;
	public iSelectableButton Item2Node;
	public iSelectableButton Item3Node;

	//After we spend pearls, load a specific character (the upgraded one)
	//rather than the first/default button
	public static int DefaultCharacterTarget = 0;

	//Panels and button the help overlay points at
	public GameObject SelectionPanel;
	public GameObject CratePanel;
	public GameObject EvolveButton;

	//Set before Show to open on the crate panel (received character crates to open)
	//rather than on the selected character
	public static bool DefaultToCrateSelection = false;

	//-----------------------------------------------------------------------------------\\
	// Debug Buttons
	public GameObject DebugButtons;
	/// <summary>
	/// Read only in Init, where it toggles DebugButtons.
	/// </summary>
	public static bool DebugButtonsEnabled = false;

	//-----------------------------------------------------------------------------------\\
	public static BarracksMenu ActiveInstance = null;
	/// <summary>
	/// Incremented at the end of every Init, so the tutorial checks that test it fire only on a
	/// second or later visit.
	/// </summary>
	public static int timesVisited = 0;

	//-----------------------------------------------------------------------------------\\
	public static void Show()
	{
		// make sure we aren't already showing the menu
		if (ActiveInstance == null) 
			DisplayUI("BarracksMenu");
	}
	// =========================================================================== \\
	
	public static void Hide()
	{
		// make sure the menu is currently showing
		if (ActiveInstance != null) 
			RemoveUI(ActiveInstance._mID);
	}
    //-----------------------------------------------------------------------------------\\
    List<Transform> _Nodes = new List<Transform>();
	/// <summary>
	/// Equip slot that has been tapped once while holding an item, so a second tap on the same slot
	/// opens the equip popup; -1 means none.
	/// </summary>
	int lastSelected = -1;


	public static string MenuToReturnTo = "MainMenu";

	public override void Init()
	{
		base.Init();
		// While ActiveInstance is set, Show does nothing; OnClose clears it.
		ActiveInstance = this;
		
		// The barracks tutorial step fires only when no owned character is above level 5.
		if (!Account.Characters.Values.Any(i => i.Level > 5)) TutorialManager.Instance.Barracks_MenuOpened();

		PlayerPrefs.SetString("LastMenu", "Barracks");
		PlayerPrefs.SetInt("mm_lwm", 0);

		iQuickTab.Create("BarracksMenu");
		
		DebugButtons.SetActive(DebugButtonsEnabled);
		// Each subscription here is removed in OnClose; without that, the Account events would
		// keep calling into a closed menu.
		Account.BarracksModified += BarracksModified;
		Account.CastleLevelModified += UpdateLevelCap;
		Account.CharacterLevelModified += OnCharacterLevelModified;
		Account.CharacterEvolutionModified += OnCharacterEvolutionModified;
		Account.CharacterEquipmentModified += OnCharacterEquipmentModified;
		
		// Hidden so that only the clones appear in the grid.
		template_CharacterSlot.SetActive(false);

		// Order matters: RebuildBarracks sets SelectedCharacterNode, which UpdateSelectedAbility
		// and UpdateSelectedItem need or they return early.
		UpdateLevelCap();
		RebuildBarracks();
		if (DefaultToCrateSelection)
		{
			// One-shot flag: it is cleared before the swap, so later openings start on the
			// selection panel again.
			DefaultToCrateSelection = false;
			SelectionPanel.SetActive(false);
			CratePanel.SetActive(true);
		}
		UpdateSelectedAbility();
		UpdateSelectedItem();
		SetSortType();
		// Fires only when the account holds more than four items and this is at least the second
		// visit.
		if (Account.Items.Count() > 4 && timesVisited >= 1) TutorialManager.Instance.ItemsCollected();
		timesVisited++;
	
	}

	public override void OnClose()
	{
		base.OnClose();

		// Lets a later Show display the menu again.
		ActiveInstance = null;

		// Cancels asset and bundle loads still pending when the menu closes.
		AssetManager.CancelAllAssetLoads();
		AssetManager.CancelAllBundleLoads();

		Account.BarracksModified -= BarracksModified;
		Account.CastleLevelModified -= UpdateLevelCap;
		Account.CharacterLevelModified -= OnCharacterLevelModified;
		Account.CharacterEvolutionModified -= OnCharacterEvolutionModified;
		Account.CharacterEquipmentModified -= OnCharacterEquipmentModified;
	}

	public void RebuildBarracks()
	{
		//track what character that was selected before the rebuild
		var selectedCharacterId = -1;

		// The ID is captured before the nodes are destroyed, so the same character can be
		// reselected in the new grid.
		if (SelectedCharacterNode != null)
		{
			selectedCharacterId = SelectedCharacterNode._ID;
		}

		//get rid of all the character slots
        foreach (Transform t in grid_Barracks.objects)
        {
            // Entries may already be null, so only live ones are destroyed.
            if (t != null)
                UnityEngine.Object.Destroy(t.gameObject);
        }

		// A positive target overrides the previous selection and is consumed once by resetting it
		// to 0.
		if (DefaultCharacterTarget > 0)
		{
			selectedCharacterId = DefaultCharacterTarget;
			DefaultCharacterTarget = 0;
		}

		bool selectDefault = false;

		iSelectableButton firstNode = null;
		iSelectableButton firstPurchaseNode = null;

		_Nodes.Clear();

		// With no stored timestamp, every character's DateAdded is later than MinValue, so every
		// owned character is flagged as new.
		var lastCharMod = DateTime.MinValue;

		// The "lBmTS" profile item holds a round-trip ("O") timestamp, parsed as UTC.
		if (Account.HasProfileItem("lBmTS"))
		{
			lastCharMod = DateTime.ParseExact(Account.GetProfileItem("lBmTS"), "O", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
		}

		CharacterData bestNewCharacter = default(CharacterData);
		foreach (var cdata in Account.GetSortedCharacters())
		{
			if (cdata == null) continue;

			//dont show NPC characters
			if (cdata.IsNPC()) continue;

			//don't show depleted characters if we don't want to
			if (!cdata.IsDeployable && !ShowDepletedCharacters) continue;

			//add the slot to the grid system
			var cnode = NGUITools.AddChild(grid_Barracks.gameObject, template_CharacterSlot);
			// Each clone takes the template's parent, position and scale so that the grid lays it
			// out like the template.
			cnode.SetActive(true);
			cnode.transform.parent = template_CharacterSlot.transform.parent;
			cnode.transform.localPosition = template_CharacterSlot.transform.localPosition;
			cnode.transform.localScale = template_CharacterSlot.transform.localScale;

			_Nodes.Add(cnode.transform);

			var buttonScript = cnode.GetComponent<iCharacterNode>();
			if (buttonScript != null)
			{
				// The second argument is true when the character was added after the stored
				// timestamp, marking the slot as new.
				buttonScript.Set(cdata, cdata.DateAdded > lastCharMod);
				buttonScript._Owner = this;
				buttonScript._ID = cdata.CharacterID;
				buttonScript._TYPE = "characterNode";
				buttonScript.SetSelected(false);

				// The tag lets the tutorial highlight character slots.
				buttonScript.tag = "TutorialHighlight";
			}

			// Remembers the first owned slot as the fallback selection.
			if (firstNode == null)
			{
				firstNode = buttonScript; //the default target
			}

			// Selection happens while the grid is still being built, as soon as the matching slot
			// exists.
			if (selectedCharacterId == cdata.CharacterID)
			{
				selectDefault = true;
				CharacterNodeSelected(buttonScript);
			}

			// Tracks the most recently added character over all shown slots.
			if (bestNewCharacter == null || cdata.DateAdded > bestNewCharacter.DateAdded)
			{
				bestNewCharacter = cdata;
			}
		}

		// Stores the newest DateAdded plus 10 seconds; for example, if the newest is at time T,
		// T+10s is saved and nothing added up to then is flagged on the next rebuild. The stored
		// value only ever moves forward.
		if (bestNewCharacter != null && bestNewCharacter.DateAdded > lastCharMod)
		{
			Account.AddOrUpdateProfileItem("lBmTS", bestNewCharacter.DateAdded.AddSeconds(10.0).ToString("O"));
		}

		//Create character slots for all the characters we haven't purchased, but can use
		var remainingCharacters = GameMetadata.Characters.Values
			.OrderBy(o => o.StartingLevel).ToList();

		// Second pass: slots for characters the account does not own, in order of StartingLevel.
		foreach (var cdata in remainingCharacters)
		{
			// Skips null and NPC entries.
			if (cdata == null) continue;
			if (cdata.IsNPC) continue;

			//dont add event characters within this list
			if (cdata.EventId > 0)
				continue;

			//If we have the char then skip
			if (Account.HasCharacter(cdata.CharacterID)) continue;

			//dont show basic characters if we have the elite version
			if (!cdata.IsElite && cdata.LinkedEliteID > 0 && Account.HasCharacter(cdata.LinkedEliteID))
				continue;

			//dont show elite characters if we have a basic version or if they are not available yet 
			if (cdata.IsElite && (cdata.LinkedFighterId > 0 || Account.CastleLevel < cdata.StartingLevel)) continue;

			//character isn't available
			if (cdata.StartingLevel == 0 || cdata.StartingLevel > Account.CastleLevel + 1) continue;

			//add the slot to the grid system
			var cnode = NGUITools.AddChild(grid_Barracks.gameObject, template_CharacterSlot);
			cnode.SetActive(true);
			cnode.transform.parent = template_CharacterSlot.transform.parent;
			cnode.transform.localPosition = template_CharacterSlot.transform.localPosition;
			cnode.transform.localScale = template_CharacterSlot.transform.localScale;

			_Nodes.Add(cnode.transform);

			var buttonScript = cnode.GetComponent<iCharacterNode>();
			if (buttonScript != null)
			{
				// Unowned slots show placeholder data at the account's starting character level,
				// with 1 as the third argument.
				buttonScript.Set(new CharacterData(cdata.CharacterID, Account.CharacterStartingLevel, 1));
				buttonScript._Owner = this;
				buttonScript._ID = cdata.CharacterID;
				
				if (Account.CastleLevel + 1 < cdata.StartingLevel)
				{
					buttonScript._TYPE = "purchaseCharacterNode";
				}
				else
				{
					buttonScript._TYPE = "previewCharacterNode";
				}
			}

			// Fallback selection if no owned slot exists.
			if (firstPurchaseNode == null)
			{
				firstPurchaseNode = buttonScript;
			}

			if (selectedCharacterId == cdata.CharacterID)
			{
				selectDefault = true;
				PurchaseCharacterNodeSelected(buttonScript);
			}
		}

		// With no matching ID, the first owned slot wins, else the first unowned one.
		if (selectDefault == false)
		{
			if (firstNode != null)
			{
				CharacterNodeSelected(firstNode);
			}
			else if (firstPurchaseNode != null)
			{
				PurchaseCharacterNodeSelected(firstPurchaseNode);
			}
		}

		// Replaces the grid's list with the new slots and asks it to lay them out again.
		grid_Barracks.objects = _Nodes.ToArray();
		grid_Barracks.repositionNow = true;
	}

	public void BarracksModified()
	{
		// Rebuilds through RegisterEventPump rather than inside the Account event callback itself.
		RegisterEventPump(RebuildBarracks);
	}

	private void SetSortType() {
	}

	private void SetSelectedAbility(int val)
	{
		// Stores the index before refreshing, because UpdateSelectedAbility reads the static
		// field.
		SelectedAbility = val;
		UpdateSelectedAbility();
	}

	/// <summary>
	/// Owned characters use their own evolution, offense and defense; unowned ones use evolution 1
	/// and stats at the account's starting level. The ability description is built from those two
	/// stats.
	/// </summary>
	private void UpdateSelectedAbility()
	{
		//no character selected, abilities cannot selected
		if (SelectedCharacterNode == null) return;

		//get the associated character
		var character = GameMetadata.Characters[SelectedCharacterNode._ID];
		if (character == null)
		{
			DisplayUtils.LogError(
				"BarracksMenu.UpdateSelectedAbility : Failed to Set Selected Ability [" + SelectedAbility +
				"] because no character node is selected.");
			return;
		}

		//evolution 1 is default for abilities
		var evolution = 1;
		var offense = 0.0f;
		var defense = 0.0f;

		var hasChar = Account.HasCharacter(character.CharacterID);
		//if they have the character edit the evolution level
		if (hasChar)
		{
			var characterData = Account.GetCharacterInBarracks(character.CharacterID);
			evolution = characterData.Evolution;
			offense = characterData.GetOffense();
			defense = characterData.GetDefense();
		}
		else
		{
			offense = character.GetOffense(Account.CharacterStartingLevel);
			defense = character.GetDefense(Account.CharacterStartingLevel);
		}

		//get the abilities that are available for this character
		var abilities = character.GetAbilities(evolution);

		// SelectedAbility indexes the list returned for this evolution directly, so the list must
		// have an entry at that index.
		SelectedAbilityName.text = abilities[SelectedAbility].Name;
		SelectedAbilityDescription.text = abilities[SelectedAbility].GetDescription(offense, defense);

		// Highlights only the ability button whose index matches.
		Ability1Node.SetSelected(SelectedAbility == 0);
		Ability2Node.SetSelected(SelectedAbility == 1);
		Ability3Node.SetSelected(SelectedAbility == 2);
	}

	private void SetSelectedItem(int val)
	{
		SelectedItem = val;
		UpdateSelectedItem();
	}

	/// <summary>
	/// Unowned characters return before any text changes, so the item labels keep their previous
	/// contents.
	/// </summary>
	private void UpdateSelectedItem()
	{
		//no character selected, abilities cannot selected
		if (SelectedCharacterNode == null) return;

		//get the associated character
		var character = GameMetadata.Characters[SelectedCharacterNode._ID];
		if (character == null)
		{
			DisplayUtils.LogError(
				"BarracksMenu.UpdateSelectedItem : Failed to Set Selected Item [" + SelectedItem +
				"] because no character node is selected.");
			return;
		}

		var hasChar = Account.HasCharacter(character.CharacterID);

		//Can't equip item to unowned character!!
		if (!hasChar) return;

		var charData = Account.account.Characters[character.CharacterID];

		// Creates the equipped list on the account's character data if missing, so Count can be
		// read below.
		if (charData.EquippedItems == null)
			charData.EquippedItems = new List<int>();

		// An item is shown only when the slot index is inside the list and the ID exists in
		// GetMetadata's item table; otherwise slot text is shown.
		if (charData.EquippedItems.Count > SelectedItem && GameMetadata.Items.ContainsKey(charData.EquippedItems[SelectedItem]))
		{
			var item = GameMetadata.Items[charData.EquippedItems[SelectedItem]];
			SelectedItemName.text = item.Name;
			SelectedItemKeyword.text = item.Keyword;
			SelectedItemDescription.text = item.Description;
		}
		else
		{
			// Shown numbering is one-based: SelectedItem 1 shows "Equip Slot 2".
			SelectedItemName.text = "Equip Slot " + (SelectedItem + 1);
			SelectedItemKeyword.text = string.Empty;
			// An unlocked empty slot invites a tap; locked slots 1 and 2 name the evolution that
			// unlocks them.
			if (charData.ItemSlots() > SelectedItem) SelectedItemDescription.text = "Tap to Equip an Item to this Character!";
			else
			{
				if (SelectedItem == 1) SelectedItemDescription.text = "Available at Evolution 2.";
				if (SelectedItem == 2) SelectedItemDescription.text = "Available at Evolution 3.";
			}
		}

		Item1Node.SetSelected(SelectedItem == 0);
		Item2Node.SetSelected(SelectedItem == 1);
		Item3Node.SetSelected(SelectedItem == 2);
	}

	private void ItemTapped()
	{
		//no character selected, abilities cannot selected
		if (SelectedCharacterNode == null) return;

		//get the associated character
		var character = GameMetadata.Characters[SelectedCharacterNode._ID];
		if (character == null)
		{
			DisplayUtils.LogError("BarracksMenu.UpdateSelectedItem : Failed to Set Selected Item [" + SelectedItem + "] because no character node is selected.");
			return;
		}

		var hasChar = Account.HasCharacter(character.CharacterID);

		//Can't equip item to unowned character!!
		if (!hasChar) return;

		var charData = Account.account.Characters[character.CharacterID];
		if (charData.EquippedItems == null)
			charData.EquippedItems = new List<int>();

		// Tapping a locked slot clears the tap memory and does nothing else.
		if (SelectedItem >= charData.ItemSlots())
		{
			lastSelected = -1;
			return;
		}

		//Tapping an item here will bring up a ModalPopup to "Change Equipment"
	
		
		//If there is already an item in this slot, the first tap only selects it
		if (charData.EquippedItems.Count > SelectedItem &&
		    GameMetadata.Items.ContainsKey(charData.EquippedItems[SelectedItem]) && lastSelected != SelectedItem)
		{
			lastSelected = SelectedItem;
			return;
		}
		
		// Opens equip editing for this character and slot.
		ModalEquipCharacter.Show(charData, SelectedItem);
	
	}

    //-----------------------------------------------------------------------------------\\
    private void OnCharacterLevelModified(int id)
    {
        // The selected-character work runs only when a character node is selected.
        if (SelectedCharacterNode != null && id == SelectedCharacterNode._ID)
        {
            // Sound and refresh apply only when the changed character is the selected one.
            SoundManager.ExecuteSoundEvent("OnCharacterLeveledUp");
            UpdateSelectedAbility();
            UpdateSelectedItem();
        }
		// The tutorial step runs for every level change, whichever character it was.
		TutorialManager.Instance.Barracks_LevelUpCharacter();
    }

    private void OnCharacterEvolutionModified(int id)
    {
        if (SelectedCharacterNode != null && id == SelectedCharacterNode._ID)
        {
            // Evolution can change the ability list and the unlocked item slots, so both panels
            // are refreshed.
            UpdateSelectedAbility();
            UpdateSelectedItem();
        }
    }

	private void OnCharacterEquipmentModified(int id)
	{
		if (SelectedCharacterNode != null && id == SelectedCharacterNode._ID)
		{
			SoundManager.ExecuteSoundEvent("OnCharacterEquipped");

			// Plays the equip particle on the button of the slot being edited.
			switch (SelectedItem)
			{
				case 0:
					DisplayUtils.LoadUIParticle("Char_Equipment_Lock", Item1Node.transform, Vector3.back * 100f); break;

				case 1:
					DisplayUtils.LoadUIParticle("Char_Equipment_Lock", Item2Node.transform, Vector3.back * 100f); break;

				case 2:
					DisplayUtils.LoadUIParticle("Char_Equipment_Lock", Item3Node.transform, Vector3.back * 100f); break;
			}

			// Looks the node up again in the grid and reselects it, which reloads the panel and
			// resets lastSelected.
			CharacterNodeSelected(GetCharacterNodeForBarracksId(id));
		}
	}

	private void OnCharacterSkinModified(int id)
	{
		if (id == SelectedCharacterNode._ID)
		{
			SoundManager.ExecuteSoundEvent("OnCharacterEquipped");
		}
	}

	public void OnShowDepletedToggled(bool isEnabled) {
		// Static, so the choice persists; here the grid is rebuilt at once, not through the event
		// pump.
		ShowDepletedCharacters = isEnabled;
		RebuildBarracks();
	}

	void OnCharacterPurchased()
	{
		// Passed as a callback to the unlock and early-access popups, and defers the rebuild like
		// BarracksModified.
		RegisterEventPump(RebuildBarracks);
	}

    //-----------------------------------------------------------------------------------\\
    private void UpdateLevelCap()
	{
        LevelCap.text = Account.CharacterLevelCap.ToString();
	}

	private static bool ShowDepletedCharacters = true;

    //====================|
    // BUTTON LOGIC       |
    //--------------------'
    public override void ButtonPressed(iButton button)
    {
        // The click sound plays for every button, before dispatch.
        SoundManager.ExecuteSoundEvent("MenuClick");


        // Slot types come from RebuildBarracks; the other strings are set on the scene's buttons.
        switch (button._TYPE)
        {
			case "characterNode":
				CharacterNodeSelected((iSelectableButton)button);
				break;

			case "purchaseCharacterNode":
				PurchaseCharacterNodeSelected((iSelectableButton)button);
				break;

			case "previewCharacterNode":
                PreviewCharacterNodeSelected((iSelectableButton)button);
                break;

			case "purchaseCharacter":
				// Owned characters do nothing. At or below the castle level, elites go through the
				// unlock popup and others are bought directly; above it, the early-access popup is
				// shown.
				if (!Account.HasCharacter(SelectedCharacterNode._ID))
				{
					var charData = GameMetadata.Characters[SelectedCharacterNode._ID];
					if (charData.StartingLevel <= Account.CastleLevel)
					{
						if (charData.IsElite)
						{
							ModalUnlockCharacter.Show(SelectedCharacterNode._ID, OnCharacterPurchased);
						}
						else
						{
							Account.PurchaseCharacter(SelectedCharacterNode._ID);
						}
					}
					else
					{
						ModalEarlyAccess.Show(SelectedCharacterNode._ID, OnCharacterPurchased);
					}
				}
				break;

			case "abilityNode":
				// For ability buttons, _ID is the ability index.
				SetSelectedAbility(button._ID);
				break;

			case "equipmentNode":
				// The slot is stored first, since ItemTapped reads SelectedItem.
				SetSelectedItem(button._ID);
				ItemTapped();
				break;

			case "TabAbilities":
				CharacterInfoPanel.SetActiveTab(BarracksCharacterPanel.Tabs.Abilities);
				break;

			case "TabEquipment":
				CharacterInfoPanel.SetActiveTab(BarracksCharacterPanel.Tabs.Equipment);
				// The equipment tab tutorial step fires only from the third visit on.
				if (timesVisited > 1) TutorialManager.Instance.EquipmentTabOpened();
				break;

            case "trainTroops":
                ModalTrainingWindow.Show();
				break;
            case "customize":
                // Only owned characters have barracks data, so the skin selector opens only for
                // them.
                var characterData = Account.GetCharacterInBarracks(SelectedCharacterNode._ID);
                if (characterData != null)
                {
                    ModalSkinSelector.Show(characterData);
                }
                break;

			case "backButton":
				MainMenu.Show();
				break;

			case "workshop":
				WorkshopMenu.Show();
				break;

            case "Boost100000":
                // Debug action; it needs a selected character.
                if (SelectedCharacterNode == null) return;
                Account.BoostCharacter(SelectedCharacterNode._ID, 300000);
                break;
		}
    }

    public override void ButtonContextPressed(iButton button)
    {
        // Context presses behave exactly like normal presses.
        ButtonPressed(button);
    }
    
	//====================|
	//--------------------'
	private void CharacterNodeSelected(iSelectableButton node)
    {
		// If the panel is not ready to load, the tap is ignored and the previous selection stays.
		if (!CharacterInfoPanel.ReadyToLoad)
			return;

        if (SelectedCharacterNode != null)
            SelectedCharacterNode.SetSelected(false);

		// Owned data from the barracks; the slot is refreshed with it so it shows current values.
		var cdata = Account.GetCharacterInBarracks(node._ID);

        var node_script = node.GetComponent<iCharacterNode>();
		if (node_script != null)
			node_script.Set(cdata);


		if (CharacterInfoPanel != null)
			CharacterInfoPanel.SetCharacterInfo(cdata, true);

		//This is all new and can be used currently to show the "Change Equipment" screen
		lastSelected = -1;
		// The ID is also stored as DefaultCharacterTarget, so the next rebuild reselects this
		// character.
		SelectedCharacterNode =node;
        DefaultCharacterTarget = node._ID;
		UpdateSelectedAbility();
		UpdateSelectedItem();
        node.SetSelected(true);
    }

    /// <summary>
    /// Unowned characters show placeholder data at the starting level, built from metadata.
    /// </summary>
    private void PurchaseCharacterNodeSelected(iSelectableButton node)
    {
		if (!CharacterInfoPanel.ReadyToLoad)
			return;

        if (SelectedCharacterNode != null)
            SelectedCharacterNode.SetSelected(false);

		var cdata = GameMetadata.Characters[node._ID];

		if (CharacterInfoPanel != null)
			CharacterInfoPanel.SetCharacterInfo(new CharacterData(cdata.CharacterID, Account.CharacterStartingLevel, 1));

        SelectedCharacterNode = node;
        DefaultCharacterTarget = node._ID;
		UpdateSelectedAbility();
		UpdateSelectedItem();
        node.SetSelected(true);
    }

    private void PreviewCharacterNodeSelected(iSelectableButton node)
    {
        if (!CharacterInfoPanel.ReadyToLoad)
			return;

        if (SelectedCharacterNode != null)
            SelectedCharacterNode.SetSelected(false);

		// Same steps as PurchaseCharacterNodeSelected.
		var cdata = GameMetadata.Characters[node._ID];

		if (CharacterInfoPanel != null)
			CharacterInfoPanel.SetCharacterInfo(new CharacterData(cdata.CharacterID, Account.CharacterStartingLevel, 1));

        SelectedCharacterNode = node;
        DefaultCharacterTarget = node._ID;
		UpdateSelectedAbility();
		UpdateSelectedItem();
        node.SetSelected(true);
    }

	private iSelectableButton GetCharacterNodeForBarracksId(int cid)
	{
		iSelectableButton node = null;
		// If no node matches, node stays null.
		foreach (var t in grid_Barracks.objects)
		{
			// Linear scan of the grid slots; the first slot with a matching _ID is returned.
			var candidate = t.GetComponent<iSelectableButton>();
			if (candidate != null && candidate._ID == cid)
			{
				node = candidate;
				break;
			}
		}

		// A miss is logged as a warning and null is returned.
		if (node == null)
			DisplayUtils.LogWarning("Did not find a Character Node for Barracks ID [" + cid + "].");

		return node;
	}

	public void RemoteSelectCharacterNode(int characterId)
	{
		// Lets other code select a character by ID; nothing happens when no slot matches.
		var button = GetCharacterNodeForBarracksId(characterId);
		if (button != null)
		{
			CharacterNodeSelected(button);
		}
	}
}
//---------------------------------------------------------------------------------------\\
