/*
 * Switches between a mission detail panel and a fighter-selection panel, and fills the selection
 * grid with one node per deployable character. ShowFighterSelector hides the details, shows both
 * selection objects and rebuilds the grid from Account.Characters. ShowMissionDetails reverses the
 * visibility without touching the grid. Init hides the character template, which then serves only
 * as the source for clones.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;
using System.Linq;

//===========================================================================
//===========================================================================
public class QuestBotMenu : iManager
{
    //-----------------------------------------------------------------------
    // Editor
    //-----------------------------------------------------------------------
    public UILabel QuestTitle = null;
    public UILabel QuestLevel = null;
    public UILabel QuestRecommendations = null;
    public UILabel QuestDescription = null;
    public UILabel QuestReward = null;
    public UILabel EnemyTroops = null;
    public UILabel EnemyStats = null;
    public UILabel PlayerTroops = null;
    public UILabel PlayerStats = null;
    public UISlider EnemyBar = null;
    public iUpgradeBar PlayerBar = null;
    public nui_AutoSizedGridOrdered Grid = null;
    public GameObject CharacterTemplate = null;
    public GameObject MissionDetails = null;
    public GameObject SelectFighters = null;
    public GameObject SelectFightersPanel = null;

    //-----------------------------------------------------------------------
    // Init
    //-----------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        // The template stays inactive; each clone is switched on one by one in RebuildFighters.
        CharacterTemplate.SetActive(false);
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    //-----------------------------------------------------------------------
    // Methods
    //-----------------------------------------------------------------------
    private void RebuildFighters()
    {
        // Null entries in the old array are skipped, so a grid that still lists destroyed objects
        // does not stop the rebuild.
        foreach (var item in Grid.objects)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        List<Transform> itemList = new List<Transform>();

        // Null entries and characters whose IsDeployable is false get no node, so the grid can end
        // up empty.
        foreach (CharacterData character in Account.Characters.Values)
        {
            if (character == null)
                continue;

            if (character.IsDeployable == false)
                continue;

            GameObject itemObj = Instantiate(CharacterTemplate) as GameObject;

            itemObj.SetActive(true);
            // Each clone takes the template's parent, local position and scale; the grid
            // repositions them afterwards.
            itemObj.transform.parent = CharacterTemplate.transform.parent;
            itemObj.transform.localPosition = CharacterTemplate.transform.localPosition;
            itemObj.transform.localScale = CharacterTemplate.transform.localScale;
            itemList.Add(itemObj.transform);

            iCharacterNode itemLogic = itemObj.GetComponent<iCharacterNode>();

            if (itemLogic != null)
            {
                itemLogic.Set(character);
                // Each node reports to this menu as owner, carries the character's ID and uses the
                // type "characterNode", and starts unselected.
                itemLogic._Owner = this;
                itemLogic._ID = character.CharacterID;
                itemLogic._TYPE = "characterNode";
                itemLogic.SetSelected(false);
            }
        }

        // The new array replaces the old one in full and the grid is asked to lay out again.
        Grid.objects = itemList.ToArray();
        Grid.repositionNow = true;
    }

    private void ShowFighterSelector()
    {
        MissionDetails.SetActive(false);
        SelectFighters.SetActive(true);
        SelectFightersPanel.SetActive(true);

        RebuildFighters();
    }

    private void ShowMissionDetails()
    {
        MissionDetails.SetActive(true);
        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);
    }


    private void UpdatePlayer()
    {
    }

    private void UpdateEnemy()
    {
    }
}
