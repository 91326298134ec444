/*
 * Grid node for one item in the barracks info modal. Set hides its border and check, and passes
 * the not-owned state to the icon. UpdateStatus turns on the check when this item is a material
 * for the selected character's next evolution.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBarracksInfo_CraftingMat : iButton
{
	public UISprite Icon;
	public UISprite Check;
	public UISlicedSprite Border;
	
	/// <summary>
	/// Shared across item nodes. ModalBarracksInfo sets it to at most one node, or null when a
	/// character is selected.
	/// </summary>
	public static ModalBarracksInfo_CraftingMat SelectedItem;
	
	public void Set (int id)
	{
		if (!GameMetadata.Items.ContainsKey(id))
		{
			DisplayUtils.LogError("ModalBarracksInfo_CraftingMat.Set: Invalid Item Id ["+id+"]");
			return;
		}

		Deselect ();
		Check.enabled = false;
        DisplayUtils.SetItemIcon(id, Icon, !Account.OwnsItem(id));
	}

	public void Select ()
	{
		Border.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void Deselect ()
	{
		Border.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

	public void UpdateStatus ()
	{
		if (ModalBarracksInfo_Character.SelectedItem == null)
		{
			Check.enabled = false;
			return;
		}

		// Looks up the selected character by its node ID. The next evolution is chosen the same
		// way as in the character node: the step after the owned evolution, or after evolution 1
		// for an unowned character.
		Character c = GameMetadata.Characters[ModalBarracksInfo_Character.SelectedItem._ID];

		if (Account.HasCharacter(c.CharacterID))
		{
			Evolution e = c.GetNextEvolution(Account.Characters[c.CharacterID].Evolution);
			if (e == null)
			{
				Check.enabled = false;
				return;
			}
			
			Check.enabled = e.EvolutionMats.Contains((_ID));
        }
        else
        {
	        Evolution e = c.GetNextEvolution(1);
            if (e == null)
            {
                Check.enabled = false;
                return;
            }

            Check.enabled = e.EvolutionMats.Contains((_ID));
        }
	}
}
