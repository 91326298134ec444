/*
 * Activates again on an enemy hit by non-active damage from its source character and queues that
 * target. On the next visual impact it turns each queued character into a randomly chosen
 * character. The candidate pool is every non-NPC character in GameMetadata whose elite flag and
 * size match the target's base character.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_Random : BattleAbilityEffect
{
	private List<CharacterManager> targets = new List<CharacterManager>();

	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnVisualImpact -= OnVisualImpact;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (targets.Contains(target))
			return;

		targets.Add(target);
	}

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
        if (effect == null)
			return;
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Active)
			return;
		if (SourceCharacter == null)
			return;
		if (SourceCharacter != effect.SourceCharacter)
			return;
		if (target == null)
			return;
		if (TeamId == target.TeamId)
			return;

		Activate(target, true, false);
	}

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			if (i == null)
				continue;

			var baseCharacter = i.CachedCharacter.GetBaseCharacter();

			// The pool is rebuilt for each target because the elite flag and size come from that
			// target's base character.
			var list = GameMetadata.Characters.Values.Where(c => !c.IsNPC && c.IsElite == baseCharacter.IsElite && c.Size == baseCharacter.Size).Select(c => c.CharacterID).ToList();
			// Scales the random float by the pool size and floors it to get an index: a value of
			// 0.6 with 4 candidates gives floor(2.4), which is index 2.
			var num = list[Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * list.Count)];

			var transformTo = GameMetadata.Characters[num];

			i.ApplyEffect(this, EffectTypes.Transform, AssetUtils.Transform_Random_VFXID, (int)BaseValue, transformTo.CharacterID, true, true, true, string.Empty, string.Empty);
		}

		targets.Clear();
	}
}
