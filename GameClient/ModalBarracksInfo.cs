/*
 * Builds a barracks reference modal with two grids. One lists characters ordered by starting
 * level; the other lists items ordered by quality, with owned items first. Nodes are cloned from
 * hidden templates and tagged with an ID and a type string, and their presses come back here
 * through ButtonPressed. Selecting a node in either grid clears both static selections, highlights
 * the new node and makes every node refresh its check mark. The first character is selected
 * automatically after a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBarracksInfo : iManager
{
	public UILabel SelectedInfo;

	public nui_AutoSizedGridOrdered Grid_Characters;
	/// <summary>
	/// Holds only clones that carry the node component. These are the nodes UpdateNodeStatuses
	/// refreshes.
	/// </summary>
	List<ModalBarracksInfo_Character> CharacterNodes = new List<ModalBarracksInfo_Character>();
	public GameObject Template_Character;
	
    public nui_AutoSizedGridOrdered Grid_CraftingMats;
    List<ModalBarracksInfo_CraftingMat> CraftingNodes = new List<ModalBarracksInfo_CraftingMat>();
    public GameObject Template_CraftingMat;
	
	public static void Show()
	{
		DisplayUI("ModalBarracksInfo", -6.6f, false);
	}
	
	public override void Init ()
	{
		base.Init ();

		// Templates stay hidden so only the clones appear. Each clone is activated on its own.
		Template_Character.SetActive(false);
		Template_CraftingMat.SetActive(false);

		// Crafting nodes are built first, so they already exist when RebuildCharacters selects the
		// first character and refreshes all statuses.
		RebuildCraftingMats();
		RebuildCharacters();
	}

	public void RebuildCharacters()
	{
		// Destroys the previous clones. The grid's array is replaced with the new ones further
		// down.
		foreach(var t in Grid_Characters.objects)
		{
			if (t != null)
				Destroy(t.gameObject);
		}
		
		iButton firstNode = null;
		
		CharacterNodes.Clear();
		var gridObjs = new List<Transform>();
		var characters = GameMetadata.Characters.Values.OrderBy(o => o.StartingLevel).ToList();
		foreach(Character c in characters)
		{
			if (c == null) continue;
			if (c.IsNPC) continue;
			// NPCs are skipped, and a base character is hidden once its elite form is owned. An
			// elite with a positive LinkedFighterId appears only if the account owns it, so an
			// unowned elite linked to fighter 5 is hidden.
			if (!c.IsElite && Account.HasCharacter(c.LinkedEliteID)) continue;
			if (c.IsElite && c.LinkedFighterId > 0 && !Account.HasCharacter(c.CharacterID)) continue;
			
			GameObject newChar = Instantiate(Template_Character) as GameObject;
			newChar.SetActive(true);
			
			Transform newT = newChar.transform;
			// The clone takes the template's parent, position and scale, so it sits in the same
			// container before the grid repositions it.
			newT.parent = Template_Character.transform.parent;
			newT.localPosition = Template_Character.transform.localPosition;
			newT.localScale = Template_Character.transform.localScale;
			gridObjs.Add(newT);
			
			ModalBarracksInfo_Character node = newChar.GetComponent<ModalBarracksInfo_Character>();
			
			if (node != null)
			{
				node.Set(c.CharacterID);
				
				node._Owner = this;
				node._ID = c.CharacterID;
				node._TYPE = "characterNode";
				
				CharacterNodes.Add(node);
				
				if (firstNode == null)
					firstNode = node;
			}
		}
		
		// The grid gets every clone, including any without the node component, and lays them out
		// when repositionNow is handled.
		Grid_Characters.objects = gridObjs.ToArray();
		Grid_Characters.repositionNow = true;
		
		if (firstNode != null)
			OnCharacterPressed(firstNode);
	}
	
    public void RebuildCraftingMats()
    {
        foreach(var t in Grid_CraftingMats.objects)
        {
            if (t != null)
                Destroy(t.gameObject);
        }

        CraftingNodes.Clear();
        var gridObjs = new List<Transform>();
        
        // Items are sorted by quality, then split into owned and unowned lists that each keep that
        // order. Owned qualities 1 and 3 with unowned 2 end up as 1, 3, 2.
        var withoutList = GameMetadata.Items.Values.OrderBy(o => o.Quality).ToList();
        var ownsList = new List<Item>();
        var unownedList = new List<Item>();
        foreach(Item value in withoutList)
        {
            if (Account.OwnsItem (value.ID))
                ownsList.Add(value);
            else
                unownedList.Add(value);
        }
				
        // put owned items first
        withoutList.Clear();
        foreach(Item value in ownsList)
            withoutList.Add(value);
        foreach(Item value in unownedList)
            withoutList.Add(value);
        
		foreach(Item i in withoutList)
		{
			if (i == null) continue;
			
			GameObject newItem = Instantiate(Template_CraftingMat) as GameObject;
			newItem.SetActive(true);
			
			Transform newT = newItem.transform;
			newT.parent = Template_CraftingMat.transform.parent;
			newT.localPosition = Template_CraftingMat.transform.localPosition;
			newT.localScale = Template_CraftingMat.transform.localScale;
			gridObjs.Add(newT);
			
			ModalBarracksInfo_CraftingMat node = newItem.GetComponent<ModalBarracksInfo_CraftingMat>();
			
            if (node != null)
            {
                node.Set(i.ID);
                
                node._Owner = this;
                node._ID = i.ID;
                node._TYPE = "craftingNode";
                
                CraftingNodes.Add(node);
            }
		}
		
		Grid_CraftingMats.objects = gridObjs.ToArray();
		Grid_CraftingMats.repositionNow = true;
    }

	void OnCharacterPressed(iButton b)
	{
		var character = GameMetadata.Characters[b._ID];

		// Both static selections are cleared before one is set, so at most one node across the two
		// grids shows a border.
		if (ModalBarracksInfo_Character.SelectedItem != null)
			ModalBarracksInfo_Character.SelectedItem.Deselect();
		if (ModalBarracksInfo_CraftingMat.SelectedItem != null)
			ModalBarracksInfo_CraftingMat.SelectedItem.Deselect();
		
		ModalBarracksInfo_Character.SelectedItem = (ModalBarracksInfo_Character)b;
		ModalBarracksInfo_Character.SelectedItem.Select();
		ModalBarracksInfo_CraftingMat.SelectedItem = null;
		UpdateNodeStatuses();
		// Shows the name of the character's evolution keyed 1, whatever evolution the account has
		// reached.
		SelectedInfo.text = character.Evolutions[1].Name;
	}

	void OnCraftingMatPressed(iButton b)
	{
        var item = GameMetadata.Items[b._ID];

	    if (ModalBarracksInfo_Character.SelectedItem != null)
			ModalBarracksInfo_Character.SelectedItem.Deselect();
		if (ModalBarracksInfo_CraftingMat.SelectedItem != null)
			ModalBarracksInfo_CraftingMat.SelectedItem.Deselect();
		
		ModalBarracksInfo_CraftingMat.SelectedItem = (ModalBarracksInfo_CraftingMat)b;
		ModalBarracksInfo_CraftingMat.SelectedItem.Select();
		ModalBarracksInfo_Character.SelectedItem = null;
		UpdateNodeStatuses();
		SelectedInfo.text = item.Name;
	}

	void UpdateNodeStatuses()
	{
		// Each node reads only the static selections, so refresh order does not affect the result.
		foreach(ModalBarracksInfo_CraftingMat node in CraftingNodes)
		{
			node.UpdateStatus();
		}
		foreach(ModalBarracksInfo_Character node in CharacterNodes)
		{
			node.UpdateStatus();
		}
	}
	
	public override void ButtonPressed (iButton button)
	{		
		switch(button._TYPE)
		{
		    case "characterNode":
				OnCharacterPressed(button);
				break;
			case "craftingNode":
				OnCraftingMatPressed(button);
				break;
			// Both the close button and a "modal" press remove the UI at once, with no animation.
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
		ButtonPressed (button);
	}
}
