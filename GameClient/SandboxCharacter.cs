/*
 * A sandbox slot for one character that keeps a chosen id, level, rank and three item ids. It
 * redraws its labels, icons and defense and attack figures from game metadata. Set accepts only a
 * known id, unsubscribes itself from the sandbox menu's node-selection event, then redraws. Each
 * OnSubmit handler changes one value and redraws through UpdateCharacter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Data = TorlaNex.MightAndMayhem.Client.Data;

public class SandboxCharacter : MonoBehaviour
{
    [HideInInspector]
    public int characterId = -1;
    [HideInInspector]
    public int selectedLevel = 1;
    [HideInInspector]
    public int selectedRank = 1;
    [HideInInspector]
    public List<int> items = new List<int>{ 1, 1, 1 };

    public UILabel Name;
    public UILabel Level;
    public UILabel Rank;
    public UILabel Stats;
    public UILabel ID;
    public UISprite Icon;
    public UISprite Item1;
    public UISprite Item2;
    public UISprite Item3;

    public void Set(int id)
    {
        if (!GameMetadata.Characters.ContainsKey(id))
        {
            DisplayUtils.LogError("SandboxCharacter.Set : Invalid Character Id [" + id + "]");
            return; 
        }

        // After this unsubscription the slot ignores later node selections until it is subscribed
        // again.
        SandboxMenu.ActiveModal.OnCharacterNodeSelected -= Set;

        this.characterId = id;
        this.UpdateCharacter();
    }

    public void UpdateCharacter()
    {
        if (!GameMetadata.Characters.ContainsKey(characterId))
        {
            Name.text = "Invalid Character";
            Rank.text = "-";
            Level.text = "-";
            Stats.text = string.Empty;
            ID.text = string.Empty;
            return;
        }

        Data.Character character = GameMetadata.Characters[characterId];
        // The name always comes from the first evolution, whatever rank is selected.
        Data.Evolution evolution = character.GetEvolution(1);

        Name.text = evolution.Name;
        ID.text = "ID #" + character.CharacterID;

        // Level is only floored at 1, while rank resets to 1 when outside 1 to the evolution
        // count; for example, rank 4 with three evolutions becomes 1.
        if (selectedLevel < 1)
            selectedLevel = 1;

        if (selectedRank < 1 || selectedRank > character.Evolutions.Count)
            selectedRank = 1;

        DisplayUtils.SetCharacterIcon(characterId, selectedRank, Icon);

        Data.CharacterData tmpData = new Data.CharacterData(character.CharacterID, selectedLevel, selectedRank);
        tmpData.EquippedItems = items;

        Rank.text = selectedRank.ToString();
        Level.text = selectedLevel.ToString();

        // items must hold at least three entries, or indexing throws here.
        DisplayUtils.SetItemIcon(items[0], Item1);
        DisplayUtils.SetItemIcon(items[1], Item2);
        DisplayUtils.SetItemIcon(items[2], Item3);

        Stats.text = DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.DEF) + " " + tmpData.GetDefense() + " " + DisplayUtils.GetStatIcon(TorlaNex.MightAndMayhem.Client.Models.StatTypes.ATK) + " " + tmpData.GetOffense();
    }

    public void OnSubmitLevel(string msg)
    {
        // int.Parse throws on non-numeric text; values of 0 or below are ignored, but the slot
        // still redraws.
        int val = int.Parse(msg);
        if (val > 0)
            selectedLevel = val;

        UpdateCharacter();
    }

    public void OnSubmitRank(string msg)
    {
        int val = int.Parse(msg);
        if (val > 0 && val <= GameMetadata.Characters[characterId].Evolutions.Count)
            selectedRank = val;

        UpdateCharacter();
    }

    public void OnSubmitItem(List<int> _items)
    {
        // The caller's list is stored itself rather than copied, so the caller's later edits
        // appear at the next redraw.
        items = _items;

        UpdateCharacter();
    }
}
