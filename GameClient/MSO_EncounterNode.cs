/*
 * Shows one node of the alliance raid map in a state derived from the active raid (completed,
 * active, selectable, locked or hidden) by toggling its child objects. A node whose Id is not a
 * raid encounter is treated as the starting node. Tapping a selectable or active node opens a
 * context menu whose action passes the Id to AllianceMenu.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class MSO_EncounterNode : MapSceneObject
{
    #region Serialized Fields
    public GameObject NodeComplete;
    public GameObject NodeStandard;
    public GameObject NodeLocked;
    public GameObject Radial;
    public GameObject BossIcon;
    public GameObject HordeIcon;
    #endregion

    /// <summary>
    /// Compares encounter.ProgressionOrder with the raid's CurrentStage. For example, with
    /// CurrentStage 2 and no active encounter, non-completed nodes of order 3, 4, 2 and 1 become
    /// selectable, locked, hidden and completed. With no active raid, the node keeps its prefab
    /// state.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        if (!GameMetadata.AllianceRaidEncounters.ContainsKey(Id))
        {
            SetupStartingEncounterNode();
            return;
        }
        var encounter = GameMetadata.AllianceRaidEncounters[Id];

        if (Account.Alliance.ActiveRaid == null)
        {
            return;
        }

        if (Account.Alliance.ActiveRaid != null && Account.Alliance.ActiveRaid.CompletedEncounters != null && Account.Alliance.ActiveRaid.CompletedEncounters.Contains(encounter.Id))
        {
            // The argument is true when the completed encounter sits at the raid's current stage.
            SetupCompletedEncounterNode(Account.Alliance.ActiveRaid.CurrentStage == encounter.ProgressionOrder);
        }
        else
        {
            if (Account.Alliance.ActiveRaid.ActiveEncounter == null || Account.Alliance.ActiveRaid.ActiveEncounter.Id != encounter.Id)
            {
                if(Account.Alliance.ActiveRaid.CurrentStage == encounter.ProgressionOrder)
                {
                    // A node at the current stage that is neither completed nor active is hidden
                    // entirely.
                    SetupInactiveEncounterNode();
                }
                else if(Account.Alliance.ActiveRaid.CurrentStage > encounter.ProgressionOrder)
                {
                    SetupCompletedEncounterNode();
                }
                else if(Account.Alliance.ActiveRaid.CurrentStage + 1 == encounter.ProgressionOrder && Account.Alliance.ActiveRaid.ActiveEncounter == null)
                {
                    // Only the next stage is selectable, and only while no encounter is active.
                    // Once one is active, later nodes show as locked.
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
    }

    /// <summary>
    /// Shows only the radial and the icon for the battle type: the boss icon for Annihilate, the
    /// horde icon for Horde, and neither for any other type.
    /// </summary>
    private void SetupSelectableEncounterNode()
    {
        NodeComplete.SetActive(false);
        NodeStandard.SetActive(false);
        NodeLocked.SetActive(false);

        Radial.SetActive(true);
        BossIcon.SetActive(GameMetadata.AllianceRaidEncounters[Id].BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Annihilate);
        HordeIcon.SetActive(GameMetadata.AllianceRaidEncounters[Id].BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Horde);
    }

    private void SetupActiveEncounterNode()
    {
        NodeComplete.SetActive(false);
        NodeStandard.SetActive(true);
        NodeLocked.SetActive(false);

        Radial.SetActive(false);
        BossIcon.SetActive(false);
        HordeIcon.SetActive(false);
    }

    private void SetupInactiveEncounterNode()
    {
        // Deactivates the whole GameObject rather than its children, so nothing of this node stays
        // visible.
        gameObject.SetActive(false);
    }

    private void SetupCompletedEncounterNode(bool showFlag = false)
    {
        NodeComplete.SetActive(true);
        NodeStandard.SetActive(false);
        NodeLocked.SetActive(false);

        Radial.SetActive(false);
        BossIcon.SetActive(false);
        HordeIcon.SetActive(false);
    }

    private void SetupFutureEncounterNode()
    {
        NodeComplete.SetActive(false);
        NodeStandard.SetActive(false);
        NodeLocked.SetActive(true);

        Radial.SetActive(false);
        BossIcon.SetActive(false);
        HordeIcon.SetActive(false);
    }

    /// <summary>
    /// The starting node always shows as complete. Its standard marker also shows while a raid is
    /// at stage 0 with no encounter picked.
    /// </summary>
    private void SetupStartingEncounterNode()
    {
        NodeComplete.SetActive(true);
        NodeStandard.SetActive(Account.Alliance != null && Account.Alliance.ActiveRaid != null && Account.Alliance.ActiveRaid.ActiveEncounter == null && Account.Alliance.ActiveRaid.CurrentStage == 0);
        NodeLocked.SetActive(false);

        Radial.SetActive(false);
        BossIcon.SetActive(false);
        HordeIcon.SetActive(false);
    }

    #region Events 

    /// <summary>
    /// The base tap and the click sound run for every node, but the punch and the menu only run for
    /// raid encounters. A locked node only logs. A menu opens only for the next stage while no
    /// encounter is active, or for the active encounter itself.
    /// </summary>
    protected override void OnTap()
    {
        base.OnTap();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        if (!GameMetadata.AllianceRaidEncounters.ContainsKey(Id))
        {
            return;
        }
        LeanTween.punchScale(this.gameObject, 0.05f, 1);

        var encounter = GameMetadata.AllianceRaidEncounters[Id];

        if (Account.Alliance.ActiveRaid == null || encounter == null)
        {
            Debug.LogFormat("ActiveRaid or encounter is null");
            return;
        }

        if (Account.Alliance.ActiveRaid != null)
        {
            if (Account.Alliance.ActiveRaid.ActiveEncounter == null)
            {
                if (Account.Alliance.ActiveRaid.CurrentStage + 1 != encounter.ProgressionOrder)
                {
                    Debug.LogFormat("Encounter is locked");
                    return;
                }

                // The action label uses string 3348 when choosing an encounter and string 79 for
                // the active one. The subtitle uses 21 for Annihilate and 22 for anything else.
                MapObjectContextMenu.Show(HomeSceneManager.ActiveSceneCamera, cachedTransform, Localization.GetString(3348), BattleReady, Localization.GetString(encounter.NameId), (encounter.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Annihilate ? Localization.GetString(21) : Localization.GetString(22)));
            }
            else
            {
                if (Account.Alliance.ActiveRaid.ActiveEncounter.Id != Id)
                {
                    Debug.LogFormat("Encounter is not Active");
                    return;
                }

                MapObjectContextMenu.Show(HomeSceneManager.ActiveSceneCamera, cachedTransform, Localization.GetString(79), BattleReady, Localization.GetString(encounter.NameId), (encounter.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Annihilate ? Localization.GetString(21) : Localization.GetString(22)));
            }
        }
    }

    /// <summary>
    /// Relies on AllianceMenu.ActiveInstance existing when the menu action runs.
    /// </summary>
    private void BattleReady()
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        AllianceMenu.ActiveInstance.OnEncounterNodeTapped(Id);
    }


    #endregion
}
