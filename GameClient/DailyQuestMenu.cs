/*
 * Shows the account's daily quests as a grid of slots rebuilt from templates, and keeps that grid
 * current while the menu is open. Init subscribes to four account quest events, and OnClose
 * removes the same handlers. Each handler passes RebuildQuests to RegisterEventPump instead of
 * running the rebuild inside the event. A rebuild destroys the old nodes, adds a cooldown or quest
 * node per quest, then one locked-slot node and empty padding up to the maximum. Button presses
 * mark the pressed item as tapped and forward a request to Account, or switch to another menu.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem;
using TorlaNex.MightAndMayhem.Client.Data;

using UnityEngine;

public class DailyQuestMenu : iManager
{
    // references to scene objects
    public GameObject QuestTemplate;
    public GameObject LockedTemplate;
    public GameObject CooldownTemplate;
    public GameObject EmptyTemplate;
    public nui_AutoSizedGridOrdered Grid;

    // singleton-like object for event sending...
    public static DailyQuestMenu ActiveInstance = null; 

    // ---------------------------------------------------------------------
    static public void Show()
    {
        if (ActiveInstance == null)
            iManager.DisplayUI("DailyQuestMenu");
    }

    // ---------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        iQuickTab.Create();

        ActiveInstance = this;

        // subscribe to events
        Account.OnDailyQuestsUpdated += DailyQuestsUpdated;
        // All three single-quest events share one handler, which ignores the quest id, so any
        // change to one quest rebuilds the whole grid.
        Account.OnDailyQuestCompleted += DailyQuestUpdated;
        Account.OnDailyQuestRewarded += DailyQuestUpdated;
        Account.OnDailyQuestUpdated += DailyQuestUpdated;

        // disable all the templates
        QuestTemplate.SetActive(false);
        LockedTemplate.SetActive(false);
        CooldownTemplate.SetActive(false);

        // create the quest grid dynamically
        RebuildQuests();
    }

    // ---------------------------------------------------------------------
    public override void OnClose()
    {
        base.OnClose();

        // unsubscribe from events
        Account.OnDailyQuestsUpdated -= DailyQuestsUpdated;
        // Each removal must match an addition in Init; a missing one would leave the account event
        // calling this closed menu's handlers.
        Account.OnDailyQuestCompleted -= DailyQuestUpdated;
        Account.OnDailyQuestRewarded -= DailyQuestUpdated;
        Account.OnDailyQuestUpdated -= DailyQuestUpdated;
    }

    // -------------------------------------------------------------------------
    private void DailyQuestsUpdated()
    {
        RegisterEventPump(RebuildQuests);
    }

    // -------------------------------------------------------------------------
    private void DailyQuestUpdated(int id)
    {
        // The id is unused; the whole grid is rebuilt rather than just the changed quest.
        RegisterEventPump(RebuildQuests);
    }

    // ---------------------------------------------------------------------
    private void RebuildQuests()
    {
        // destroy all the nodes in the grid and clean up the array
        foreach (Transform node in Grid.objects)
            if (node != null)
                UnityEngine.Object.Destroy(node.gameObject);

        // clear the node list
        List<Transform> nodes = new List<Transform>();

        // add all the daily quests
        foreach (DailyQuestData quest in Account.account.DailyQuests)
        {
            // when a quest is not active, a cooldown is displayed
            if (!quest.IsActive)
            {
                // An inactive quest gets a cooldown node, which is given the quest ID so its start
                // button can request that quest.
                Transform node = AddNode(CooldownTemplate);
                node.GetComponent<DailyQuestItemCooldown>().Set(quest.ID);
                nodes.Add(node);
            }
            // otherwise, the quest should be visible
            else
            {
                Transform node = AddNode(QuestTemplate);
                node.GetComponent<DailyQuestItem>().Set(quest.ID);
                nodes.Add(node);
            }
        }
        
        // if there is still room to add more, check to see if there should be an un-locked slot
        if (nodes.Count < DailyQuest.MaximumDailyQuests)
        {
            // The locked-slot node is added at most once. For example, if the maximum were 3 and
            // the account had 1 quest, this would add the locked node as the second slot and the
            // loop below would add one empty node. With 3 or more quests, neither is added.
            var unlockSlotNode = AddNode(LockedTemplate);
            unlockSlotNode.GetComponent<DailyQuestItemLocked>().Set();
            nodes.Add(unlockSlotNode);
        }

        // add empty nodes to make sure the grid is at least "full"
        while (nodes.Count < DailyQuest.MaximumDailyQuests)
        {
            nodes.Add(AddNode(EmptyTemplate));
        }

        // set the nodes on the grid
        Grid.objects = nodes.ToArray();
        // The old nodes were only queued for destruction, which Unity carries out at the end of
        // the frame, so the array is replaced before the grid repositions.
        Grid.repositionNow = true;
    }

    // ---------------------------------------------------------------------
    Transform AddNode(GameObject template)
    {
        // add the new node
        GameObject node = Instantiate(template) as GameObject;
        // Templates are deactivated in Init, so each clone must be activated here.
        node.SetActive(true);
        
        // set up the node
        Transform nodeTransform = node.transform;
        Transform templateTransform = template.transform;
        
        // Assigning parent keeps the clone's world transform, so the template's local position and
        // scale are copied afterwards to place the clone in the template's container.
        nodeTransform.parent = templateTransform.parent;
        nodeTransform.localPosition = templateTransform.localPosition;
        nodeTransform.localScale = templateTransform.localScale;

        return nodeTransform;
    }

    // -------------------------------------------------------------------------
    static public void RegisterRebuild()
    {
        // Unlike the event handlers, this rebuilds immediately, and it does nothing while
        // ActiveInstance is null.
        if (ActiveInstance != null)
            ActiveInstance.RebuildQuests();
    }

    // ---------------------------------------------------------------------
    public override void ButtonPressed(iButton button)
    {
        SoundManager.ExecuteSoundEvent("MenuClick");

        switch (button._TYPE)
        {
        case "startNow":
            // The item component sits on the button's parent transform. It is marked as tapped
            // before the request is sent.
            button.CachedTransform.parent.GetComponent<DailyQuestItemCooldown>().SetTapped();
            Account.RequestStartDailyQuest(button._ID);
            break;

        case "unlockSlot":
            // Only this case makes marking the item depend on the result of the request; the other
            // item cases mark it unconditionally.
            if (Account.RequestUnlockDailyQuestSlot())
                button.CachedTransform.parent.GetComponent<DailyQuestItemLocked>().SetTapped();
            break;

        case "collectReward":
            button.CachedTransform.parent.GetComponent<DailyQuestItem>().SetTapped();
            Account.RequestDailyQuestReward(button._ID);
            break;

        case "refreshQuest":
            button.CachedTransform.parent.GetComponent<DailyQuestItem>().SetTapped();
            Account.RequestCycleDailyQuest(button._ID);
            break;

        case "shopButton":
            DailyQuestShop.Show();
            break;

        case "battleMap":
            BattleMapMenu.Show();
            break;

        case "multiplayer":
            MultiplayerMenu.Show();
            break;

        // Back leads to the battle map, the same as the battleMap button.
        case "backButton":
            BattleMapMenu.Show();
            break;

        case "homeButton":
            MainMenu.Show();
            break;
        }
    }

    // ---------------------------------------------------------------------
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
