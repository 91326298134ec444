/*
 * Draws one encounter node on the alliance raid map and handles a two-tap interaction. Set picks
 * the node's look from the active raid: completed, being fought, next selectable, future or
 * hidden, and a null encounter draws the starting node. Started nodes register in the static
 * ActiveNodes list, and the static ActiveNode marks the node whose Start or Battle button is
 * showing. A second tap on that node passes its id to the alliance menu. Update animates the two
 * expanding, fading rings on the encounter being fought.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_RaidEncounterMapNode : MonoBehaviour
{
    public Image Node;
    public Image Burst;
    
    public Image Radial;
    public Image Radial2;
    public Image BattleType;

    public RawImage FlagPrimary;
    public RawImage FlagSecondary;
    public RawImage FlagTertiary;

    public GameObject StartButton;
    public GameObject BattleButton;
    public GameObject Flag;

    public Transform RadialTransform;
    public Transform RadialTransform2;

    /// <summary>
    /// Deselect clears this whichever node set it, which is why OnTapped deselects every node
    /// before selecting the new one.
    /// </summary>
    private static AllianceMenu_RaidEncounterMapNode ActiveNode;
    private AllianceRaidEncounter cachedEncounter;
    
    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so DeselectAll reaches every node that has started
    /// and not been destroyed.
    /// </summary>
    public static List<AllianceMenu_RaidEncounterMapNode> ActiveNodes = new List<AllianceMenu_RaidEncounterMapNode>();

    public static void DeselectAll()
    {
        foreach (var node in ActiveNodes)
        {
            node.Deselect();
        }
    }

    public void Deselect()
    {
        StartButton.SetActive(false);
        BattleButton.SetActive(false);

        ActiveNode = null;
    }

    public void Select()
    {
        if (Account.Alliance.ActiveRaid == null || cachedEncounter == null)
            return;
        
        if (Account.Alliance.ActiveRaid.ActiveEncounter == null)
        {
            // Only the encounter right after the current stage can be started, so at stage 2 only
            // ProgressionOrder 3 shows Start.
            if (Account.Alliance.ActiveRaid.CurrentStage + 1 != cachedEncounter.ProgressionOrder)
                return;
            
            StartButton.SetActive(true);
        }
        else
        {
            // While an encounter is running, only its own node can be selected, and it shows
            // Battle instead of Start.
            if (Account.Alliance.ActiveRaid.ActiveEncounter.Id != cachedEncounter.Id)
            {
                return;
            }
            
            BattleButton.SetActive(true);
        }

        // Reached only after a button was shown, so a node that returned early never becomes the
        // selected one.
        ActiveNode = this;
    }

    public void Start()
    {
        ActiveNodes.Add(this);
        
        Deselect();
    }
    
    public void OnDestroy()
    {
        if (ActiveNodes.Contains(this))
        {
            ActiveNodes.Remove(this);
        }
    }

    public void Set(AllianceRaidEncounter encounter)
    {
        // A null encounter leaves cachedEncounter unset, so Select on the starting node returns
        // early.
        if (encounter == null)
        {
            SetupStartingEncounterNode();
            return;
        }

        cachedEncounter = encounter;
        Deselect();
        
        if (Account.Alliance.ActiveRaid == null)
            return;
        
        if (Account.Alliance.ActiveRaid != null &&
            Account.Alliance.ActiveRaid.CompletedEncounters != null &&
            Account.Alliance.ActiveRaid.CompletedEncounters.Contains(cachedEncounter.Id))
        {
            // A completed encounter whose order equals the current stage is the latest one
            // cleared, so it carries the alliance flag.
            SetupCompletedEncounterNode(Account.Alliance.ActiveRaid.CurrentStage == cachedEncounter.ProgressionOrder);
        }
        else
        {
            if (Account.Alliance.ActiveRaid.ActiveEncounter == null ||
                 Account.Alliance.ActiveRaid.ActiveEncounter.Id != cachedEncounter.Id)
            {
                // For an encounter that is neither completed nor running: an order equal to the
                // stage hides the node, a lower order draws it completed, the next order with no
                // fight running makes it selectable, and anything else is drawn as future.
                if (Account.Alliance.ActiveRaid.CurrentStage == cachedEncounter.ProgressionOrder)
                {
                    SetupInactiveEncounterNode();
                }
                else if (Account.Alliance.ActiveRaid.CurrentStage > cachedEncounter.ProgressionOrder)
                {
                    SetupCompletedEncounterNode();
                }
                else if (Account.Alliance.ActiveRaid.CurrentStage + 1 == cachedEncounter.ProgressionOrder
                    && Account.Alliance.ActiveRaid.ActiveEncounter == null)
                {
                    SetupSelectableEncounterNode();

                }
                else
                {
                    SetupFutureEncounterNode();
                }


            }
            else
            {
                SetupActiveEncounterNode();
            }
        }

        // Among the setup methods, only the selectable one turns Burst on, so only that node gets
        // the looping pulse.
        if (Burst.enabled)
        {
            LeanTween.scale(Burst.gameObject, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
        }

        // RaceRelic battles get the horde icon, and every other battle type gets the boss icon.
        if (BattleType.enabled)
        {
            switch (encounter.BattleType)
            {
                case BattleTypes.RaceRelic:
                    BattleType.sprite = SpriteMap.GetSprite("icon_horde");
                    break;
                default:
                    BattleType.sprite = SpriteMap.GetSprite("icon_boss");
                    break;
            }
            
            BattleType.SetNativeSize();
        }
    }

    private void SetupSelectableEncounterNode()
    {
        Node.sprite = SpriteMap.GetSprite("mapnode_complete");
        
        Radial.enabled = false;
        Radial2.enabled = false;
        BattleType.enabled = true;
        Burst.enabled = true;

        Flag.SetActive(false);
    }
    
    private void SetupActiveEncounterNode()
    {
        Node.sprite = SpriteMap.GetSprite("mapnode_complete");
        
        Radial.enabled = true;
        Radial2.enabled = true;
        BattleType.enabled = false;
        Burst.enabled = false;

        Flag.SetActive(true);
        
        DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
    }
    
    private void SetupInactiveEncounterNode()
    {
        // Disabling the GameObject hides the node and also stops its Update calls.
        gameObject.SetActive(false);
    }
    
    private void SetupCompletedEncounterNode(bool showFlag = false)
    {
        Node.sprite = SpriteMap.GetSprite("mapnode_complete");
        
        Radial.enabled = false;
        Radial2.enabled = false;
        BattleType.enabled = false;
        Burst.enabled = false;

        Flag.SetActive(showFlag);

        if (showFlag)
        {
            DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
        }
    }
    
    private void SetupFutureEncounterNode()
    {
        Node.sprite = SpriteMap.GetSprite("mapnode_standard");
        
        Radial.enabled = false;
        Radial2.enabled = false;
        BattleType.enabled = true;
        Burst.enabled = false;

        Flag.SetActive(false);
    }
    
    private void SetupStartingEncounterNode()
    {
        Node.sprite = SpriteMap.GetSprite("mapnode_complete");
        
        Radial.enabled = false;
        Radial2.enabled = false;
        BattleType.enabled = false;
        Burst.enabled = false;

        if (Account.Alliance.ActiveRaid == null)
            return;

        // At the very start of a raid, before any encounter runs, the flag sits on the starting
        // node.
        Flag.SetActive(Account.Alliance.ActiveRaid.ActiveEncounter == null 
            && Account.Alliance.ActiveRaid.CurrentStage == 0);

        if (Flag.activeInHierarchy)
        {
            DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, FlagPrimary, FlagSecondary, FlagTertiary);
        }
    }

    public void OnTapped()
    {
        // A second tap on the node that is already selected forwards its GameObject id to the menu
        // instead of selecting it again.
        if (ActiveNode == this)
        {
            AllianceMenu.ActiveInstance.OnEncounterNodeTapped(gameObject.GetId());
            return;
        }
        
        foreach (var node in ActiveNodes)
        {
            node.Deselect();
        }
        
        Select();
    }
    
    private void Update()
    {
        if (Radial != null && Radial.enabled)
        {
            // Each ring grows by (160, 70) per second from (80, 35) and snaps back once x passes
            // 240, so one loop takes about a second.
            if (RadialTransform.localScale.x > 240)
            {
                RadialTransform.localScale = new Vector3(80, 35, 1);
            }
            else
            {
                RadialTransform.localScale += new Vector3(160, 70, 0) * Time.deltaTime;
            }
            
            // Alpha is (240 - x) * 0.0125, clamped to 0..1. It stays full until x reaches 160,
            // then fades to zero at 240, so x = 200 gives 0.5.
            DisplayUtils.SetAlpha(Radial, Mathf.Max(0.0f, Mathf.Min(1.0f, (240 - RadialTransform.localScale.x) * 0.0125f)));
        }
        
        if (Radial2 != null && Radial2.enabled)
        {
            if (RadialTransform2.localScale.x > 240)
            {
                RadialTransform2.localScale = new Vector3(80, 35, 1);
            }
            else
            {
                RadialTransform2.localScale += new Vector3(160, 70, 0) * Time.deltaTime;
            }
            
            DisplayUtils.SetAlpha(Radial2, Mathf.Max(0.0f, Mathf.Min(1.0f, (240 - RadialTransform2.localScale.x) * 0.0125f)));
        }
    }
}
