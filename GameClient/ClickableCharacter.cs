/*
 * Turns a mouse click on a battle character's collider into tooltip and selection actions. Clicks
 * in HUD zones along the bottom of the screen are dropped first. The character is then taken from
 * the parent's CinematicAbility, tooltips are updated, and the shared
 * CharacterManager.lastSelected is replaced. Only after that, if CanClick and the battle rules
 * allow, is BattleManager.CharacterSelected called. ClickAllOff and ClickAllOn set CanClick on
 * every CharacterManager's clickable at once.
 */
using System;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class ClickableCharacter : MonoBehaviour
{
    	
	/// <summary>
	/// Gates only the selection step; tooltips and lastSelected still update when this is false.
	/// </summary>
	public bool CanClick = true;
	public bool EnemyCanClick = true;
	
	private DateTime characterTooltipTimer;
	
    void OnMouseDown()
	{
		// Bottom-right corner: on a 1920x1080 screen a click at (1700, 200) gives 0.885 and 0.185,
		// so it is ignored.
		if (Input.mousePosition.x / Screen.width > 0.80f)
		{
			if (Input.mousePosition.y / Screen.height < 0.30f)
			{
				return;
			}
		}

		if (Input.mousePosition.x / Screen.width < 0.20f)
		{
			if (Input.mousePosition.y / Screen.height < 0.30f)
			{
				return;
			}
		}

		// The bottom-middle band is blocked only while a character tooltip is open.
		if (Input.mousePosition.x / Screen.width < 0.70f && Input.mousePosition.x / Screen.width > 0.30f)
        {
			if (Input.mousePosition.y / Screen.height < 0.30f && BattleCharacterTooltip.ActiveTooltip != null)
			{
				return;
			}
        }
		
		GameObject go = transform.parent.gameObject;
		CinematicAbility ca = go.GetComponent<CinematicAbility>();

		// With EnemyCanClick off, clicks on the opponent's characters stop here, before tooltips
		// or lastSelected change.
		if (!EnemyCanClick && ca.Source.CachedAccount.ID == BattleManager.Instance.CachedBattleData.GetOpponentAccount().ID)
		{
			return;
		}

		// A second click on the already selected character, outside targeting, opens its tooltip;
		// this has to run before lastSelected is overwritten below.
		if (ca.Source == CharacterManager.lastSelected && !BattleManager.Instance.Targeting)
		{
			BattleCharacterTooltip.Show(ca.Source);
		}

        if(ca.Source != CharacterManager.lastSelected)
        {
			BattleAbilityTooltip.Hide();
        }

		CharacterManager.lastSelected = ca.Source;

		if (CanClick)
		{
            if(!BattleManager.Instance.InProgress)
            {
                return;
            }

			// In the first mission's tutorial every selection is blocked until the sequence
			// tutorial ends.
			if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1 && BattleManager.Instance.CachedBattleData.MissionID != -1) //first battle tutorial
			{
				return;
			}


			// Dead characters are selectable only under AllyDead; living ones only under Both,
			// Enemy or Ally.
			if (ca.Source.isDead && BattleManager.Instance.targetingRestriction == TargetingRestrictions.AllyDead)
			{
				SoundManager.ExecuteSoundEvent("BattleMenuClick");
				BattleManager.Instance.CharacterSelected(ca.Source);
			}

			if (!ca.Source.isDead)//check restrictions and alive state
			{
				if (BattleManager.Instance.targetingRestriction == TargetingRestrictions.Both || BattleManager.Instance.targetingRestriction == TargetingRestrictions.Enemy || BattleManager.Instance.targetingRestriction == TargetingRestrictions.Ally)
				{       
					// During the second mission's tutorial, selections are reported to the
					// tutorial and the normal selection still goes ahead.
					if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 2 && TutorialManager.Instance.clickable && BattleManager.Instance.CachedBattleData.MissionID != -1)
					{
						if (ca.Source.CachedAccount.ID == BattleManager.Instance.CachedBattleData.GetPlayerAccount().ID && TutorialManager.Instance.TutorialEventPassed(TutorialEvent.OnBattleHUD_LaunchSecondBattle))
						{
							TutorialManager.Instance.BattleHUD_SecondBattle_CharacterSelected();
						}
						if (ca.Source.CachedAccount.ID == BattleManager.Instance.CachedBattleData.GetOpponentAccount().ID && TutorialManager.Instance.TutorialEventPassed(TutorialEvent.OnBattleHUD_LaunchSecondBattle))
						{
							TutorialManager.Instance.BattleHUD_SecondBattle_OpponentSelected();
						}
					}						

					SoundManager.ExecuteSoundEvent("BattleMenuClick");
					BattleManager.Instance.CharacterSelected(ca.Source);
				}
			}
		}
    }

    public static void ClickAllOff()
    {
        foreach (CharacterManager cm in BattleManager.Instance.CharacterManagers)
        {
            if (cm._Clickable != null)
            {
                cm._Clickable.CanClick = false;
            }
        }
    }

    public static void ClickAllOn()
    {
        foreach (CharacterManager cm in BattleManager.Instance.CharacterManagers)
        {
            if (cm._Clickable != null)
            {
                cm._Clickable.CanClick = true;
            }
        }
    }
}
