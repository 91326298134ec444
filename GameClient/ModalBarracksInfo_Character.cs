/*
 * Grid node for one character in the barracks info modal. Set shows either the owned level with
 * the current evolution icon, or a lock with the evolution 1 icon and the extra icon flag.
 * UpdateStatus turns the check mark on when the selected crafting item is a material for the
 * character's next evolution.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBarracksInfo_Character : iButton
{
	public UILabel Level;
	public UISprite Lock;
	public UISprite Icon;
	public UISprite Check;
	public UISprite LevelBG;
	public UISlicedSprite Border;
	
	/// <summary>
	/// Shared by all character nodes and assigned by ModalBarracksInfo. It holds at most one
	/// selected node.
	/// </summary>
	public static ModalBarracksInfo_Character SelectedItem;
	
	public void Set (int id)
	{
		if (!GameMetadata.Characters.ContainsKey(id))
		{
			DisplayUtils.LogError("ModalBarracksInfo_Character.Set: Invalid Character Id ["+id+"]");
			return;
		}

		// Every node starts without a border and without a check.
		Deselect ();
		Check.enabled = false;
		
		if (Account.HasCharacter(id))
		{
			var c = Account.Characters[id];
			Lock.enabled = false;
			LevelBG.enabled = true;
			
			Level.text = c.Level.ToString();
			DisplayUtils.SetCharacterIcon(id, c.Evolution, Icon);
		}
		else
		{
			Lock.enabled = true;
			LevelBG.enabled = false;
			Level.enabled = false;
			DisplayUtils.SetCharacterIcon(id, 1, Icon, true);
		}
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
		// With no item selected, no character shows a check.
		if (ModalBarracksInfo_CraftingMat.SelectedItem == null)
		{
			Check.enabled = false;
			return;
		}

		Character c = GameMetadata.Characters[_ID];

		if (Account.HasCharacter(c.CharacterID))
		{
			// An owned character is checked against the evolution after its current one. An
			// unowned one is checked against the step after evolution 1. When there is no next
			// evolution, the check is hidden.
			Evolution e = c.GetNextEvolution(Account.Characters[c.CharacterID].Evolution);
			if (e == null)
			{
				Check.enabled = false;
				return;
			}
			
			Check.enabled = e.EvolutionMats.Contains(ModalBarracksInfo_CraftingMat.SelectedItem._ID);
        }
        else
        {
	        Evolution e = c.GetNextEvolution(1);
            if (e == null)
            {
                Check.enabled = false;
                return;
            }

            Check.enabled = e.EvolutionMats.Contains(ModalBarracksInfo_CraftingMat.SelectedItem._ID);
        }
	}
}
