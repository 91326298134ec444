/*
 * Links several controllers on one character so they change focus together. Each initialised
 * controller joins the static controllers list and listens for activated abilities. When its own
 * character uses a single-target ability, every registered controller focuses on that target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class HydraController : CharacterEffectLoader
{	public static List<HydraController> controllers = new List<HydraController>();

	public int Id;

	private CharacterManager cachedManager;

	public override void Init(CharacterManager cm)
	{
		base.Init(cm);
		cachedManager = cm;
		controllers.Add(this);
		BattleEvents.OnAbilityActivated += OnAbilityActivated;
	}

	private void OnDestroy()
	{
		BattleEvents.OnAbilityActivated -= OnAbilityActivated;
		if (controllers.Contains(this))
			controllers.Remove(this);
	}

	private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
	{
		if (cachedManager == null)
			return;

		if (ability == null)
			return;

		if (ability.SourceCharacter == null)
			return;

		if (target == null)
			return;

		// Passes when this character is either the source or the target, but only the source case
		// leads to a focus change below.
		if (ability.SourceCharacter != cachedManager && target != cachedManager)
			return;

		if (ability.IsSingleTarget == false)
			return;

		foreach (HydraController controller in controllers)
		{
			if (ability.SourceCharacter == cachedManager)
			{
				controller.LookAtTarget(target);
			}
		}
	}
	
	IEnumerator RiseUp()
	{
		var anim = cachedManager.GetWorldObject().GetComponentInChildren<Animator>();
		if (anim != null)
		{
			anim.CrossFade("Rise", 0.3f);
		}
		yield return new WaitForSeconds(1.0f);
		anim.SetTrigger("Idle");
	}

	private void LookAtTarget(CharacterManager target)
	{
		if (cachedManager == null)
			return;

		if (target == null)
			return;

		// Targets on this character's own team are ignored, so abilities aimed at allies do not
		// change focus.
		if (target.TeamId == cachedManager.TeamId)
			return;

		// Relies on a CharacterFocusController somewhere under this object's parent.
		transform.parent.GetComponentInChildren<CharacterFocusController>().FocusOnCharacter(target);
	}
}
