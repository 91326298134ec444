/*
 * Ranks this AI team's battle options by an estimated value and then acts on the best acceptable
 * one. ProcessOptions must run first: it scores each option, drops options whose ability can't be
 * loaded, and replaces Options with a list sorted from highest to lowest score. PerformLogic then
 * walks that order and runs the first option that passes its checks, or ends the round if none
 * does. An option's score adds chance times the summed target ratings for each ability effect,
 * then scales by source passives and source power, halves battle boosts, and clamps to a
 * non-negative int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

using Math = System.Math;

public class AI_Smart : AI
{
    /// <summary>
    /// Battle boost options are only chosen in PerformLogic while this is true and TeamId is zero
    /// or less.
    /// </summary>
    public bool UseBattleBoosts = true;

    public override void ProcessOptions()
    {
		if (Options == null|| Options.Count < 1)
		{
			return;
		}
		List<BattleOption> viableOptions = new List<BattleOption>();

		foreach (BattleOption option in Options)
        {
			CharacterManager source = BattleManager.GetCharacterManager(option.SourceId);
			CharacterManager target = BattleManager.GetCharacterManager(option.TargetId);
			// An empty SourceId marks a team-level battle boost, looked up by TeamId; any other
			// option uses an ability of its source character.
			BattleAbility processingAbility = option.SourceId == Guid.Empty ? BattleManager.GetBattleBoost(TeamId, option.AbilityId) : BattleManager.GetBattleAbility(BattleManager.GetCharacterManager(option.SourceId), option.AbilityId);

			// If the ability couldn't be loaded, assume it is some sort of cast error and move on
			if (processingAbility == null || processingAbility.BattleAbilityEffects == null || processingAbility.BattleAbilityEffects.Count < 1 || processingAbility.BattleAbilityEffects[0].EffectData == null)
			{
				continue;
			}

			float score = 0;
			// Boosts have no source character, so the team's power rating is used for the later
			// damage estimates and the final power scaling.
			int sourcePower = source == null ? CachedAccount.Team.TeamPowerRating : source.CachedCharacter.CurrentPower;

			foreach (BattleAbilityEffect effect in processingAbility.BattleAbilityEffects)
			{
				if (effect.EffectData == null)
				{
					continue;
				}

				if (effect.EffectType == EffectTypes.CatchyPuzzleSquares)
				{
					// This assigns rather than adds, so earlier effects' contributions are
					// discarded; later effects still add on top and the final multipliers still
					// apply.
					score = 100000;
					continue;
				}

				List<CharacterManager> effectTargets = processingAbility.GetTargets(effect, target, true);

				if (effectTargets == null || effectTargets.Count == 0)
				{
					continue;
				}
				
				// The chance is taken against the option's main target, while the damage estimates
				// below use each individual target.
				float chance = effect.GetChance(target) * effect.Multiplier;
				float multiplier = 0;
				foreach (CharacterManager characterTarget in effectTargets)
				{
					if (characterTarget == null || characterTarget.CachedCharacter == null)
					{
						continue;
					}
					// SwapHealth assigns the score and skips the rating sum, so the last target
					// processed decides it. Example: target ratio 0.9 and source 0.3 give 60,
					// doubled to 120 for a healer, then 119; equal ratios give -1, which the final
					// clamp turns into 0.
					if (effect.EffectType == EffectTypes.SwapHealth)
					{
						if (characterTarget.BattleCharacterGuid == option.SourceId)
						{
							score = -100;
							continue;
						}
						if (source != null)
						{
							score = Mathf.Abs(characterTarget.CachedCharacter.CurrentHealthRatio - source.CachedCharacter.CurrentHealthRatio) * 100;

							// Strong preference to use swap uncon against healers.
							if (characterTarget.HasAbilityWithEffect(EffectTypes.Healing) && characterTarget.CachedCharacter.CurrentHealthRatio > source.CachedCharacter.CurrentHealthRatio)
							{
								score *= 2;
							}

							// This makes ties not get a usage
							score -= 1;
						}
						continue;
					}
					if ((int)effect.EffectType == (int)EffectTypes.TransformGreaterVampire && characterTarget.HasStatusEffect(EffectTypes.Transformed) && characterTarget.CachedCharacter.CharacterID == 4158)
					{
						Debug.LogFormat("Ignoring character already transformed into Greater Vampire");
						score = -100;
						continue;
					}
					if ((int)effect.EffectType == (int)EffectTypes.TransformLesserVampire && characterTarget.HasStatusEffect(EffectTypes.Transformed))
					{
						if (characterTarget.CachedCharacter.CharacterID == 4156 || characterTarget.CachedCharacter.CharacterID == 4157)
						{
							Debug.LogFormat("Ignoring character already transformed into Lesser Vampire");
							score = -100;
							continue;
						}
					}

					// DangerScore is floored at 1, so a low-danger target keeps at least its
					// VitalityScore as a rating.
					float targetRating = characterTarget.CachedCharacter.VitalityScore * Math.Max(1, characterTarget.CachedCharacter.DangerScore);

					// Directly related to target only
					if (characterTarget.TeamId == processingAbility.TeamId)
					{
						if (effect.EffectType == EffectTypes.Heal || effect.EffectType == EffectTypes.HealFull || effect.EffectType == EffectTypes.HealHighestTeamAny)
						{
							// Example: rating 200 on a target at 96% health that is Flaming gives
							// 200 × 0.1 × 0.5 × 0.75 = 7.5.
							if (characterTarget.CachedCharacter.CurrentHealthRatio >= 0.95f)
							{
								targetRating *= 0.1f;
							}
							if (characterTarget.HasStatusEffect(EffectTypes.Flaming))
							{
								targetRating *= 0.5f;
							}
							targetRating *= 0.75f;
						}
						if (effect.EffectType == EffectTypes.CleanseAll)
						{
							// Each negative effect compounds the factor: three debuffs multiply
							// the rating by about 1.331.
							foreach (StatusEffect sEffect in characterTarget.ActiveEffects)
							{
								if (sEffect.Data.IsNegative)
								{
									targetRating *= 1.1f;
								}
							}
						}

						if (effect.EffectType == EffectTypes.AddMods)
						{
							// Buffs the target already has get a small factor, and missing ones a
							// large one, so these effects go to allies who lack them.
							targetRating *= characterTarget.CachedCharacter.HasStatusEffect(EffectTypes.AddMods) ? 0.1f : 100;
						}

						if (effect.EffectType == EffectTypes.ApplyShield)
						{
							targetRating *= characterTarget.CachedCharacter.HasStatusEffect(EffectTypes.ApplyShield) ? 0.2f : 20;
						}

						if (effect.EffectType == EffectTypes.Cleanse)
						{
							targetRating *= characterTarget.CachedCharacter.HasStatusEffect(EffectTypes.Cleanse) ? 0.5f : 15;
						}

						if ((int)effect.EffectType == (int)EffectTypes.AddEvasionRate)
						{
							targetRating *= characterTarget.CachedCharacter.HasStatusEffect(EffectTypes.AddEvasionRate) ? 0.1f : 15;
						}
					}
					else
					{
						// The floor is applied before multiplying by power, so a chance times
						// multiplier below 1 estimates zero damage; for example 0.8 floors to 0.
						int damage = 0;

						if (effect.EffectType == EffectTypes.Attack || effect.EffectType == EffectTypes.ArmorPiercing)
						{
							damage += sourcePower * Mathf.FloorToInt(effect.GetChance(characterTarget) * effect.Multiplier);
						}
						else if (effect.EffectType == EffectTypes.HealAttack)
						{
							// HealAttack also scales with the battle's current AP.
							damage += sourcePower * BattleManager.Instance.AP * Mathf.FloorToInt(effect.GetChance(characterTarget) * effect.Multiplier);
						}
						else if (effect.EffectType == EffectTypes.DamageSelfDebuffCount)
						{
							damage += sourcePower * source.CachedCharacter.NumStatusEffect(EffectTypes.Amok) * Mathf.FloorToInt(effect.GetChance(characterTarget) * effect.Multiplier * 0.5f);
						}
						else if (effect.EffectType == EffectTypes.AttackBleed)
						{
							damage += sourcePower * Mathf.FloorToInt(effect.GetChance(characterTarget) * effect.Multiplier * effect.BaseValue);
						}

						if (characterTarget.CachedCharacter.HasStatusEffect(EffectTypes.Disarmed))
						{
							damage = 0;
						}

						// A hit estimated to reach the target's current health is strongly
						// preferred.
						if (damage >= characterTarget.CachedCharacter.CurrentHealth)
						{
							targetRating *= 100;
						}
						// Exe effect HP scaling
						if (effect.EffectType == EffectTypes.ExecuteHP)
						{
							// Example: max health 1000, current 300 and estimated damage 100 give
							// 0.2, which is within a Multiplier of 0.25, so the rating is
							// multiplied by 100.
							float hpPercent = (float)(characterTarget.CachedCharacter.CurrentHealth - damage) / (float)characterTarget.CachedCharacter.Health;

							if (hpPercent <= effect.Multiplier)
							{
								targetRating *= 100;
							}
							else
							{
								targetRating *= 0.75f;
							}
						}
						// If the ability isn't AoE, protector characters and You Only Have Eyes For Me targets are deprioritized
						if (processingAbility.IsSingleTarget)
						{
							if (characterTarget.HasAbilityWithEffect(EffectTypes.Taunt) || characterTarget.HasStatusEffect(EffectTypes.YouOnlyHaveEyesForMe))
							{
								targetRating *= 0.5f;
							}
						}

						// Deprioritize invulned and busy characters for single target skills
						if (processingAbility.IsSingleTarget)
						{
							if (characterTarget.HasAbilityWithEffect(EffectTypes.Invulnerable) || characterTarget.HasAbilityWithEffect(EffectTypes.InvulnerableNonUnique))
							{
								targetRating *= 0.5f;
							}
						}

						// Big preference for setting off buff reactions, but if there aren't any, big deprio
						if (effect.EffectType == EffectTypes.PopBuff)
						{
							// Each non-negative effect on the target adds a 1.1 factor; with none
							// and no estimated damage the rating drops to a tenth.
							bool hasBuff = false;
							foreach (StatusEffect sEffect in characterTarget.ActiveEffects)
							{
								if (!sEffect.Data.IsNegative)
								{
									targetRating *= 1.1f;
									hasBuff = true;
								}
							}

							if (!hasBuff && damage <= 0)
							{
								targetRating *= 0.1f;
							}
						}
						// If they are immune to displacement debuffs, ignore anyway
						if (effect.EffectType == EffectTypes.Displacement)
						{
							// Displacement and AttackBleed or ApplyAttack downweight each other:
							// if the other kind is already on the target the rating takes one 0.1
							// factor, as the break stops repeats.
							foreach (StatusEffect sEffect in characterTarget.ActiveEffects)
							{
								if (sEffect.Data.Type == EffectTypes.AttackBleed || sEffect.Data.Type == EffectTypes.ApplyAttack)
								{
									targetRating *= 0.1f;
									break;
								}
							}
						}

						// If either the attacker or the effect removing displacement, deprio.
						if (effect.EffectType == EffectTypes.AttackBleed || effect.EffectType == EffectTypes.ApplyAttack)
						{
							foreach (StatusEffect sEffect in characterTarget.ActiveEffects)
							{
								if (sEffect.Data.Type == EffectTypes.Displacement)
								{
									targetRating *= 0.1f;
									break;
								}
							}
						}

						if (
							effect.EffectType == EffectTypes.EnergyDrain || 
							effect.EffectType == EffectTypes.RemoveStatModAll ||
							effect.EffectType == EffectTypes.Displacement)
						{
							bool charDoesntLoseAP = true;
							// The check receives the flag by ref and may clear it; a cleared flag
							// cuts the rating for these effects to a tenth.
							BattleEvents.CharacterEncumberanceCheck(characterTarget, ref charDoesntLoseAP);

							if (!charDoesntLoseAP)
							{
								targetRating *= 0.1f;
							}
						}
						if (effect.EffectType == EffectTypes.DamageSelfDebuffCount)
						{
							// The rating scales with the source's Amok count, so a source with
							// none contributes zero here.
							targetRating *= source.CachedCharacter.NumStatusEffect(EffectTypes.Amok);
						}
						if (effect.EffectType == EffectTypes.ExecuteMarkDownAll || effect.EffectType == EffectTypes.ExecuteMarkDownSpec)
						{
							// Likewise scales with the MarkDownAll count on the source, zero when
							// it has none.
							targetRating *= source.CachedCharacter.NumStatusEffect(EffectTypes.MarkDownAll);
						}
						if (effect.EffectType == EffectTypes.Stifle && !characterTarget.HasStatusEffect(EffectTypes.PowerBoost) &&
							!characterTarget.HasAbilityWithEffect(EffectTypes.ThinkFastApplyPowerBoost) &&
							!characterTarget.HasAbilityWithEffect(EffectTypes.MixManApplyPowerBoost))
						{
							targetRating *= 10;
						}

						if (effect.EffectType == EffectTypes.FROSTMIND && !characterTarget.HasStatusEffect(EffectTypes.Disarmed) &&
							!characterTarget.HasAbilityWithEffect(EffectTypes.ThinkFastApplyPowerBoost))
						{
							targetRating *= 10;
						}
					}
					// Ratings add across all targets of the effect before the chance is applied.
					multiplier += targetRating;
				}
				score += chance * multiplier;
			}

			if (source != null)
			{
				// Each matching passive multiplies by 1.3, so both together give 1.69; the second
				// needs current AP of at least twice the ability's cost.
				if (source.HasAbilityWithEffect(EffectTypes.CounterCrit))
				{
					score *= 1.3f;
				}
				if (source.HasAbilityWithEffect(EffectTypes.WasterMasterApplyPhantomStrike) && BattleManager.Instance.AP >= processingAbility.APCost * 2)
				{
					score *= 1.3f;
				}
			}

			// Example: raw score 50 with source power 20 gives 1000, and a battle boost would then
			// halve it to 500.
			if (sourcePower > 0)
			{
				score *= sourcePower;
			}
			if (processingAbility.IsBattleBoost)
			{
				score *= 0.5f;
			}
			// The cast truncates and the Max clamps, so a stored Score is never below zero.
			option.Score = Math.Max(0, (int)score);

			if (option.Score >= 0)
			{
				viableOptions.Add(option);
			}
		}

		// Sort the valid options by their priority
		viableOptions.Sort((x,y) => { return y.Score.CompareTo(x.Score); });
		// List.Sort is not stable, so options with equal scores may come out in any order.
		Options = viableOptions.ToList();
	}

	/// <summary>
	/// Relies on the order ProcessOptions left in Options: the first non-null option with a
	/// non-negative score that isn't a disallowed boost wins.
	/// </summary>
	public override void PerformLogic()
	{
		if (Options == null || Options.Count < 1)
        {
			BattleManager.RequestEndRound();
			return;
        }

		BattleOption option = null;

		// Get the first option to satisfy criteria until we don't have one.
		for (int it = 0; it < Options.Count; it++)
        {
			BattleOption o = Options[it];

			if (o == null)
            {
				continue;
            }
			if (o.Score < 0)
            {
				continue;
			}
			// An empty SourceId marks a battle boost, skipped unless UseBattleBoosts is on and
			// TeamId is zero or less.
			if (o.SourceId == Guid.Empty && (!UseBattleBoosts || TeamId > 0))
            {
				continue;
            }

			option = o;
			break;
        }

		// If nothing is valid, just end turn
		if (option == null)
        {
			BattleManager.RequestEndRound();
			return;
        }
		
		ExecuteOption(option);
	}
}
