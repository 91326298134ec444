/*
 * Show stores the character and slot in static fields, then DisplayUI builds the modal, whose Init
 * reads them to fill the title and list one cloned node per eligible item. Tapping a node makes it
 * the selection through iItem.Select, and "equip" passes the selected id with the cached character
 * and slot. Init subscribes to equipment changes and OnClose unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Picks an owned item for one equipment slot of a character, from the barracks. "equip" hands the
/// choice to Account.EquipItem, which asks for confirmation; the modal closes once the character's
/// equipment has changed.
/// </summary>
public class ModalEquipCharacter : iManager
{
	public UILabel Title;
	public UILabel SelectedItemName;
	public UILabel SelectedItemDescription;
	public nui_AutoSizedGridOrdered ItemGrid;
	public GameObject ItemTemplate;
	public GameObject EmptyLabel;

	private static ModalEquipCharacter ActiveInstance;
	/// <summary>
	/// Static because Show runs before the instance exists.
	/// </summary>
	static CharacterData cachedCharacter;
	static int cachedSlot;

	private iButton selectedItem;

	public static void Show(CharacterData character, int slot)
	{
		// Only one modal at a time. A null character is refused because Init reads cachedCharacter
		// without checking it.
		if (ActiveInstance != null || character == null)
			return;

		cachedCharacter = character;
		cachedSlot = slot;
		DisplayUI("ModalEquipCharacter", -4.6f, false);
	}

	public override void Init()
	{
		base.Init();
		ActiveInstance = this;

		Account.CharacterEquipmentModified += OnCharacterEquipmentModified;

		// cachedSlot is zero-based and shown one-based: slot 0 reads "Equip Slot 1".
		Title.text = string.Format("{0}: Equip Slot {1}", cachedCharacter.GetName(), cachedSlot + 1);
		SelectedItemName.text = string.Empty;
		SelectedItemDescription.text = string.Empty;
		// The template stays hidden as the source for clones. Each clone takes its parent,
		// position and scale, and is then activated.
		ItemTemplate.SetActive(false);

		// Owned items only, and none the character already wears.
		List<ItemData> items = Account.Items.Values
			.Where(i => i.NumberOwned > 0 && GameMetadata.Items.ContainsKey(i.ID))
			.Where(i => cachedCharacter.EquippedItems == null || !cachedCharacter.EquippedItems.Contains(i.ID))
			.ToList();

		// With no eligible items the grid stays empty and the label shows instead.
		EmptyLabel.SetActive(items.Count == 0);

		var outArray = new List<Transform>();
		foreach (ItemData item in items)
		{
			GameObject go = Instantiate(ItemTemplate) as GameObject;
			go.SetActive(true);
			go.transform.parent = ItemTemplate.transform.parent;
			go.transform.localPosition = ItemTemplate.transform.localPosition;
			go.transform.localScale = ItemTemplate.transform.localScale;
			outArray.Add(go.transform);

			iItem node = go.GetComponent<iItem>();
			if (node != null)
			{
				node.Set(item.ID);
				node._Owner = this;
				node._ID = item.ID;
				node._TYPE = "itemNode";
				node.SetSelected(false);
			}
		}

		ItemGrid.objects = outArray.ToArray();
		ItemGrid.repositionNow = true;
	}

	public override void OnClose()
	{
		base.OnClose();
		Account.CharacterEquipmentModified -= OnCharacterEquipmentModified;
		// Clearing ActiveInstance lets Show open the modal again.
		if (ActiveInstance == this) ActiveInstance = null;
	}

	private void OnCharacterEquipmentModified(int characterId)
	{
		// Events for other characters are ignored. Any change to this character closes the modal,
		// not only a change to this slot.
		if (characterId == cachedCharacter.CharacterID)
		{
			RemoveUI(_mID);
		}
	}

	public override void ButtonPressed(iButton button)
	{
		switch (button._TYPE)
		{
			case "itemNode":
				SoundManager.ExecuteSoundEvent("MenuClick");
				// selectedItem is passed by ref so Select can replace it with the tapped node.
				iItem.Select(ref selectedItem, button, SelectedItemName, SelectedItemDescription);
				break;
			case "equip":
				// "equip" does nothing until an item has been tapped.
				if (selectedItem != null)
				{
					Account.EquipItem(selectedItem._ID, cachedCharacter.CharacterID, cachedSlot);
				}
				break;
			case "close":
				SoundManager.ExecuteSoundEvent("ModalMenuClick");
				RemoveUI(_mID);
				break;
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
}
