/*
 * Mission map node that plays in newly completed missions and opens a battle menu for unlocked
 * ones. On load, a mission completed on the account but not yet marked in MissionStates is marked
 * and animated. The static staggerIntro spaces these animations 0.3 s apart across all nodes.
 */
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models;

using UnityEngine;

public class MSO_MissionNode : MapSceneObject
{
    private static float staggerIntro = 0;

    protected override void OnLoad()
    {
        base.OnLoad();

        // With no recorded states at all, no node animates.
        if (Account.MissionStates == null || Account.MissionStates.Count == 0)
        {
            return;
        }

        if (!Account.MissionStates.ContainsKey(Id))
        {
            Account.MissionStates.Add(Id, false);
        }

        // The state is marked before the animation, so each mission plays its unlock sequence only
        // once.
        if (!Account.MissionStates[Id] && Account.account.CompletedMissions.ContainsKey(Id))
        {
            Account.MissionStates[Id] = true;
            staggerIntro += 0.3f;
            StartCoroutine(SetUnlocked_Sequence(staggerIntro));
        }
    }

    protected override void OnUnload()
    {
        base.OnUnload();
        // Reset so that a later load staggers from zero again.
        staggerIntro = 0;
    }

    private IEnumerator SetUnlocked_Sequence(float delay)
    {
        cachedTransform.localScale = Vector3.one * 0.01f;

        yield return null;
        yield return new WaitForSeconds(delay);

        ignoreInputs = true;

        LeanTween.scale(gameObject, Vector3.one, 1).setEase(LeanTweenType.easeOutBack);
        DisplayUtils.AttachParticle("Map_NodeUnlocked", cachedTransform, false);
        SoundManager.ExecuteSoundEvent("MissionUnlock");

        yield return new WaitForSeconds(1);

        // For example, three nodes unlocking together start at 0.3, 0.6 and 0.9 s. Each subtracts
        // 0.3 when it finishes, and the one that brings the counter back to 0 taps itself to open
        // its menu.
        staggerIntro -= 0.3f;

        if (staggerIntro == 0)
        {
            OnTap();
        }

        ignoreInputs = false;
    }

    protected override void OnTap()
    {
        base.OnTap();

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        var mission = Account.GetMission(Id);
        if (mission == null)
        {
            return;
        }

        if (!mission.IsUnlocked())
        {
            // A locked mission gets an informational menu with no action.
            MapObjectContextMenu.Show(HomeSceneManager.ActiveSceneCamera, cachedTransform, null, Localization.GetString(mission.NameId), Localization.GetString(193));
            return;
        }

        LeanTween.punchScale(this.gameObject, 0.05f, 1);

        // Battle reads Account.CurrentMission, which is set here before the menu offers the
        // battle.
        Account.CurrentMission = Id;
        MapObjectContextMenu.Show(HomeSceneManager.ActiveSceneCamera, cachedTransform, Localization.GetString(19), Battle, Localization.GetString(mission.NameId));
    }

    /// <summary>
    /// For an unlocked mission, skips the menu and starts the battle directly.
    /// </summary>
    protected override void OnDoubleTap()
    {
        base.OnDoubleTap();

        var mission = Account.GetMission(Id);
        if (mission == null)
        {
            return;
        }

        if (!mission.IsUnlocked())
        {
            return;
        }

        Battle();
    }

    private void Battle()
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        CampaignMenu.Show(Account.CurrentMission);
    }
}
