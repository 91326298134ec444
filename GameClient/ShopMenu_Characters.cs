/*
 * Shows the characters the account can still add, as a grid of nodes cloned from a hidden
 * template. RebuildShop destroys the previous nodes, walks GameMetadata.Characters by ascending
 * StartingLevel, filters them against the Account, and hands the new nodes to the grid. Pressing a
 * node opens ModalHireCharacter with OnCharacterPurchased as the callback, which rebuilds the
 * grid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;

public class ShopMenu_Characters : iManager {
	public static string MenuToReturnTo = "ShopMenu";

	public GameObject CharacterNodeTemplate;
    public nui_AutoSizedGridOrdered CharacterGrid;
	public GameObject NoMoreCharacters;

	public override void Init() {
		base.Init();
		iQuickTab.Create();
		CharacterNodeTemplate.SetActive(false);
		RebuildShop();
	}

	public override void OnClose() {
		base.OnClose();
	}


	private void RebuildShop() {
		// The grid's object array holds the nodes from the previous build, so they are destroyed
		// here before new ones replace them.
		foreach (Transform t in CharacterGrid.objects) {
			if (t != null) GameObject.Destroy(t.gameObject);
		}

		List<Transform> _Nodes = new List<Transform>();
		List<Character> chars = GameMetadata.Characters.Values
			.OrderBy(o => o.StartingLevel)
			.ToList();
		foreach(Character c in chars) {
			if (c == null) continue;
			if (c.IsNPC) continue;
			if (Account.HasCharacter(c.CharacterID)) continue;
			// A regular character is hidden once the account owns its linked elite version.
			if (!c.IsElite && c.LinkedEliteID > 0 && Account.Characters.ContainsKey(c.LinkedEliteID)) continue;
            if (c.IsElite && c.LinkedFighterId > 0) continue;
            // Characters more than one level above the castle stay hidden: with CastleLevel 3,
            // StartingLevel 4 still shows but 5 does not.
            if (Account.CastleLevel + 1 < c.StartingLevel) continue;

			GameObject node = Instantiate(CharacterNodeTemplate) as GameObject;
			node.SetActive(true);
			// Clones go under the template's parent so they sit in the same container the grid
			// arranges.
			node.transform.parent = CharacterNodeTemplate.transform.parent;
			node.transform.localPosition = CharacterNodeTemplate.transform.localPosition;
			node.transform.localScale = CharacterNodeTemplate.transform.localScale;
			_Nodes.Add(node.transform);
			
			iShopCharacter n = node.GetComponent<iShopCharacter>();
			if (n != null) {
				n.Set(c.CharacterID);
				n._Owner = this;
				n._ID = c.CharacterID;
				n._TYPE = "characterNode";
			}
		}

		if (_Nodes.Count == 0) NoMoreCharacters.SetActive(true);
		else NoMoreCharacters.SetActive(false);

		// Storing the new nodes here is what lets the next rebuild find and destroy them.
		CharacterGrid.objects = _Nodes.ToArray();
		CharacterGrid.repositionNow = true;
	}

	private void OnCharacterPurchased() {
		RebuildShop();
	}

	public override void ButtonPressed(iButton button)
	{
		if (button._CLASS == iManager.iCLASS.iButton) {
			switch (button._TYPE) {
				case "characterNode": ModalHireCharacter.Show(button._ID, OnCharacterPurchased); break;
				case "backButton": ShopMenu.Show(); break;
			}
		}
	}
	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
};
