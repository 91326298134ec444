/*
 * Mission marker on the battle map. SetInfo picks its sprite from the mission's lock state and
 * difficulty, a press selects it, and pressing the selected node again opens the campaign menu.
 * Selection is exclusive across mission, event, zone and draft nodes through their static lists of
 * live nodes and the shared ActiveNode. Selecting writes the mission id to Account.CurrentMission.
 * SetUnlocked animates the unlock, flags it in the account's mission states and advances the
 * tutorial for missions 2 and 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class iMissionNode : iButton
{
    /// <summary>
    /// Each node adds itself in Start and removes itself in OnDestroy; DeselectAll walks this list.
    /// </summary>
    public static List<iMissionNode> ActiveMissionNodes = new List<iMissionNode>();

    public UISprite Node;
    public UISprite StarBurst;
    public GameObject Attack;
    public ParticleSystem Glow;

    /// <summary>
    /// Shared by all mission nodes: set by the select sequence and cleared by any node's Deselect.
    /// </summary>
    static iMissionNode ActiveNode;
    public Mission mission;

    /// <summary>
    /// sAnim and dAnim keep the select and deselect sequences from being restarted while they run.
    /// </summary>
    bool sAnim;
    bool dAnim;
    Vector3 cachedStarburstScale;
    BattleMapMenu battleMap;

    public static void DeselectAll()
    {
        foreach (iMissionNode node in ActiveMissionNodes)
            node.Deselect(false);

        foreach (iEventNode node in iEventNode.ActiveEventNodes)
            node.Deselect(false);

        foreach (iZoneNode node in iZoneNode.ActiveZoneNodes)
            node.Deselect(false);

        foreach (iDraftNode node in iDraftNode.ActiveDraftNodes)
            node.Deselect(false);
    }

    /// <summary>
    /// ActiveNode is cleared on every call, so deselecting any node, even an unselected one,
    /// forgets the current selection.
    /// </summary>
    public void Deselect(bool animate)
    {
        if (animate)
        {
            if (!dAnim)
                StartCoroutine(SetDeselected_Sequence());
        }
        else
        {
            DisplayUtils.SetUIObjectOpacity(Attack, 0.0f);
            Attack.SetActive(false);
        }

        ActiveNode = null;

    }

    public void Select()
    {
        if (!sAnim)
            StartCoroutine(SetSelected_Sequence());
    }

    public void Start()
    {
        ActiveMissionNodes.Add(this);
    }

    public void OnDestroy()
    {
        if (ActiveMissionNodes.Contains(this)) ActiveMissionNodes.Remove(this);
    }

    public void SetInfo(Mission m, BattleMapMenu bm, bool forceLock)
    {
        battleMap = bm;
        mission = m;

        Deselect(false);
        Glow.enableEmission = false;

        // The authored starburst scale is saved before being reset to 1 and hidden, so
        // SetUnlocked_Sequence can tween back to it.
        cachedStarburstScale = new Vector3(StarBurst.cachedTransform.localScale.x, StarBurst.cachedTransform.localScale.y, StarBurst.cachedTransform.localScale.z);
        StarBurst.cachedTransform.localScale = Vector3.one;
        StarBurst.alpha = 0f;

        // The unlocked branch below sets enabled again; SetSelected separately refuses hidden
        // missions.
        if(mission.IsHidden)
        {
            Node.enabled = false; // We don't want them to click the hidden node!
        }

        if (mission.IsUnlocked() && !forceLock)
        {
            Node.enabled = true;

            // Difficulty maps to a sprite: 0 gives missionnode, 1 missionnode1, 2 missionnode2,
            // and 3 or any other value missionnode3.
            switch (mission.CurrentDifficulty())
            {
                case 0:
                    Node.spriteName = "missionnode";
                    break;
                case 1:
                    Node.spriteName = "missionnode1";
                    break;
                case 2:
                    Node.spriteName = "missionnode2";
                    break;
                case 3:
                default:
                    Node.spriteName = "missionnode3";
                    break;
            }

            // While the map is being built, the node for the account's current mission selects
            // itself.
            if (mission.ID == Account.CurrentMission) SetSelected();

            // Once the current mission is past 1, each unlocked node's tag is reset to Untagged.
            if (Account.CurrentMission > 1) tag = "Untagged";
        }
        else
        {
            Node.enabled = true;
            Node.spriteName = "missionnode_gray";
        }

        // Non-normal missions get a node 1.5 times larger in x and y, and their attack marker is
        // raised to 105 instead of 85 when selected.
        if (mission.MissionType != MissionTypes.Normal)
        {
            Node.transform.localScale = new Vector3(Node.transform.localScale.x * 1.5f, Node.transform.localScale.y * 1.5f, 1f);
        }
    }

    /// <summary>
    /// Refuses a null, locked or hidden mission. If this mission reveals another that is still
    /// hidden, the press only reveals it, rebuilds the map and shows an alert, without selecting
    /// this node.
    /// </summary>
    public void SetSelected()
    {
        if (mission == null) return;
        if (!mission.IsUnlocked()) return;

        if (mission.IsHidden == true) return;

        // They're clicking on a hidden mission unlocker...
        if(mission.HiddenMission > 0)
        {
            Mission hiddenMission = Account.GetMission(mission.HiddenMission);

            if(hiddenMission.IsHidden)
            {
                hiddenMission.IsHidden = false;
                battleMap.RebuildMap();
                DisplayUtils.ShowAlert("Surprise!", "You encountered a hidden mission! You must complete it before you can move on..", "Okay");
                return;
            }
        }

        // A first press clears every node's selection and selects this one; pressing the
        // already-selected node opens the campaign menu for Account.CurrentMission, which the
        // select sequence set to this mission.
        if (ActiveNode != this)
        {
            DeselectAll();
            Select();
        }
        else
        {
            CampaignMenu.Show(Account.CurrentMission);
        }

    }

    IEnumerator SetSelected_Sequence()
    {
        sAnim = true;
        Account.CurrentMission = mission.ID;
        Attack.SetActive(true);
        ActiveNode = this;

        // The owner is cast to BattleMapMenu, and that cast throws if the owner is any other type;
        // the map's centerer is then aimed at this node.
        BattleMapMenu map = (BattleMapMenu)_Owner;
        map.Centerer.FocusedTarget = transform;

        Transform aTransform = Attack.transform;
        if (mission.MissionType != MissionTypes.Normal)
        {
            aTransform.localPosition = new Vector3(aTransform.localPosition.x, 105f, aTransform.localPosition.z);
        }
        else
        {
            aTransform.localPosition = new Vector3(aTransform.localPosition.x, 85f, aTransform.localPosition.z);
        }

        // Timeline: the node punches, the marker fades in after 0.15 s over 0.15 s, and
        // reselection is allowed again after another 0.15 s.
        iTween.PunchScale(Node.gameObject, Vector3.one * 10.0f, 1f);

        yield return new WaitForSeconds(0.15f);

        DisplayUtils.FadeUIObjectOpacity(Attack.gameObject, 0.0f, 1.0f, 0.15f);

        yield return new WaitForSeconds(0.15f);

        sAnim = false;

        yield break;
    }

    IEnumerator SetDeselected_Sequence()
    {
        dAnim = true;

        // The marker fades out over 0.15 s and is deactivated only after that delay.
        DisplayUtils.FadeUIObjectOpacity(Attack.gameObject, 1.0f, 0.0f, 0.15f);

        yield return new WaitForSeconds(0.15f);

        Attack.SetActive(false);

        dAnim = false;

        yield break;
    }

    public void SetUnlocked()
    {
        StartCoroutine(SetUnlocked_Sequence());
    }

    IEnumerator SetUnlocked_Sequence()
    {
        // Timeline: the punch and starburst start, after 0.25 s the sprite switches to the
        // difficulty sprite and the starburst fades, and after another 0.25 s the glow begins.
        SoundManager.ExecuteSoundEvent("MissionUnlock");

        iTween.PunchScale(Node.gameObject, Vector3.one * 20.0f, 2.0f);
        TweenAlpha.Begin(StarBurst.gameObject, 0.25f, 1f);
        iTween.ScaleTo(StarBurst.gameObject, cachedStarburstScale, 0.7f);
        yield return new WaitForSeconds(0.25f);


        switch (mission.CurrentDifficulty())
        {
            case 0:
                Node.spriteName = "missionnode";
                break;
            case 1:
                Node.spriteName = "missionnode1";
                break;
            case 2:
                Node.spriteName = "missionnode2";
                break;
            case 3:
            default:
                Node.spriteName = "missionnode3";
                break;
        }

        TweenAlpha.Begin(StarBurst.gameObject, 0.45f, 0f);
        yield return new WaitForSeconds(0.25f);
        Glow.enableEmission = true;

        // Update account unlocks
        if (Account.MissionStates.ContainsKey(this.mission.ID))
        {
            Account.MissionStates[this.mission.ID] = true;
        }

        // To the 2nd campaign
        if (mission.ID == 2 && !TutorialManager.Instance.SequenceTutOver)
        {
            tag = "TutorialHighlight";
            TutorialManager.Instance.SecondBattleMap();
            StartCoroutine(SetSelected_Sequence());
        }

        // To the 3rd campaign
        if (mission.ID == 3 && !TutorialManager.Instance.SequenceTutOver)
        {
            tag = "TutorialHighlight";

            if (!AuthManager.IsRegistered)
            {
                TutorialManager.Instance.ThirdBattleMap();
            }
            else
            {
                TutorialManager.Instance.SequenceTutOver = true;
            }
        }
    }

    public override void OnPress(bool isPressed)
    {
        // Only the press-down edge counts, and presses on locked missions are ignored; SetSelected
        // repeats the lock check.
        if (!isPressed) return;

        if (!mission.IsUnlocked()) return;

        SetSelected();
    }
}
