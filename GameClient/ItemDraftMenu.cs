/*
 * Runs the item step of the tournament draft. Init takes the first three drafted character ids as
 * the slots and RebuildItems lays out one node per drafted item. Tapping a node stores it in
 * selectedItem; tapping a character slot then opens a confirmation, whose callback submits the
 * pairing and rebuilds the grid, which drops the selection. The done button submits only when
 * CanFinish holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The item picks of the elite tournament draft: the drafted items are equipped, up to three
/// each, on the drafted characters. Pick an item, then a character, and confirm; "done" ends the
/// draft and opens the tournament.
/// </summary>
public class ItemDraftMenu : iManager
{
	#region Variables
	private static ItemDraftMenu ActiveInstance;

	public iCharacterNode CharacterSlot1;
	public iCharacterNode CharacterSlot2;
	public iCharacterNode CharacterSlot3;
	public nui_AutoSizedGridOrdered ItemGrid;
	public GameObject ItemTemplate;
	public UILabel SelectedItemName;
	public UISprite DoneButtonBG;

	/// <summary>
	/// Slot index equals list index; with fewer than three drafted characters the later slots stay
	/// empty.
	/// </summary>
	private List<int> draftCharacters = new List<int>();
	private iButton selectedItem;
	/// <summary>
	/// Kept between opening the confirmation and its callback, which carries no character.
	/// </summary>
	private int equipCharacterId;
	#endregion

	#region API Methods
	public static void Show()
	{
		if (ActiveInstance == null)
		{
			DisplayUI("ItemDraftMenu");
		}
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		ItemTemplate.SetActive(false);
		draftCharacters = Account.EquippedDraftCharacters.Keys.Take(3).ToList();

		CharacterSlot1.Set(GetDraftCharacter(0));
		CharacterSlot2.Set(GetDraftCharacter(1));
		CharacterSlot3.Set(GetDraftCharacter(2));

		RebuildItems();
	}

	public override void OnClose()
	{
		base.OnClose();
		if (ActiveInstance == this) ActiveInstance = null;
	}
	#endregion

	#region Private Methods
	private CharacterData GetDraftCharacter(int slot)
	{
		// A slot past the drafted characters gets null, which shows an empty node.
		if (slot >= draftCharacters.Count) return null;

		return new CharacterData(draftCharacters[slot], Account.AdjustedDraftCharacterLevel, 1);
	}

	private void RebuildItems()
	{
		foreach (var t in ItemGrid.objects)
		{
			if (t != null)
				Destroy(t.gameObject);
		}

		// The selected node was just destroyed, so the selection and its label are reset.
		selectedItem = null;
		SelectedItemName.text = string.Empty;

		var outArray = new List<Transform>();
		foreach (int itemId in Account.DraftedItems)
		{
			GameObject go = Instantiate(ItemTemplate) as GameObject;
			go.SetActive(true);
			// Clones take the template's parent, position and scale so the grid lays them out
			// beside it.
			go.transform.parent = ItemTemplate.transform.parent;
			go.transform.localPosition = ItemTemplate.transform.localPosition;
			go.transform.localScale = ItemTemplate.transform.localScale;
			outArray.Add(go.transform);

			iItem node = go.GetComponent<iItem>();
			if (node != null)
			{
				node.Set(itemId);
				node._Owner = this;
				// The item id read back by CharacterSelected and OnEquipConfirmed.
				node._ID = itemId;
				node._TYPE = "itemNode";
				node.SetSelected(false);
			}
		}

		ItemGrid.objects = outArray.ToArray();
		ItemGrid.repositionNow = true;

		// Only the look; the done handler checks CanFinish again.
		DoneButtonBG.spriteName = CanFinish() ? "9slice_button" : "button_inactive";
	}

	/// <summary>
	/// The draft may end once no drafted item is left to place, or no character has a free slot.
	/// </summary>
	private bool CanFinish()
	{
		// With items left and characters holding 3, 3 and 1 items this is false; at 3, 3 and 3 it
		// is true.
		return Account.DraftedItems.Count == 0 || draftCharacters.All(id => Account.EquippedDraftCharacters[id].Count >= 3);
	}

	private void CharacterSelected(int slot)
	{
		// Nothing happens without a chosen item or on an empty slot.
		if (selectedItem == null || slot >= draftCharacters.Count) return;

		equipCharacterId = draftCharacters[slot];
		EquipDraftItemConfirmation.Show(selectedItem._ID, equipCharacterId, OnEquipConfirmed);
	}

	private void OnEquipConfirmed()
	{
		if (selectedItem == null) return;

		Account.SubmitDraftItemSelection(equipCharacterId, selectedItem._ID);
		RebuildItems();
	}
	#endregion

	#region Button Handlers
	public override void ButtonPressed(iButton button)
	{
		switch (button._TYPE)
		{
			case "itemNode":
				SoundManager.ExecuteSoundEvent("MenuClick");
				// Updates selectedItem through the ref and shows the item's name in the label.
				iItem.Select(ref selectedItem, button, SelectedItemName, null);
				break;
			case "characterSlot1":
				CharacterSelected(0);
				break;
			case "characterSlot2":
				CharacterSelected(1);
				break;
			case "characterSlot3":
				CharacterSelected(2);
				break;
			case "done":
				// Opens the tournament menu.
				if (CanFinish())
				{
					Account.SubmitDraftCompleted();
				}
				break;
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
	#endregion
}
