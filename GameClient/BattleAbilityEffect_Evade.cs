/*
 * Lets the Source character dodge enemy abilities aimed at it. A roll before the ability's logic
 * marks the attacker as Evaded and the Source as Evading. While a target is Evading, its damage
 * allocation is forced to zero. When the remembered ability completes, both flags are cleared. On
 * visual impact a floating "evade" sprite appears. The four battle-manager handlers share the
 * happened flag and the ba field, so they rely on the pre-logic, damage, impact and complete
 * order.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Evade : BattleAbilityEffect
{
    /// <summary>
    /// The ability that was evaded, kept so that OnAbilityComplete resets the flags only for that
    /// ability.
    /// </summary>
    private BattleAbility ba;
    public BattleAbilityEffect_Evade()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnVisualImpact += OnVisualImpact;
        bm.OnTargetedAbilityPreLogic += OnTargetedAbilityPreLogic;
    }

    /// <summary>
    /// Checks the target's Evading flag rather than Source, so any evading target in the allocation
    /// gets zero damage. It also clears continueExecuting on the ability.
    /// </summary>
    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage)
    {
        if (targ.Evading)
        {
            damage = 0;
            ability.continueExecuting = false;
        }

    }


    /// <summary>
    /// Clears ba for the matching ability, and clears the Evaded and Evading flags only while
    /// happened is still set.
    /// </summary>
    public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
    {
        if (ability != ba) return;
        else
        {
            ba = null;
            if (happened)
            {
                src.Evaded = false;
                Source.Evading = false;
            }
        }
    }

    /// <summary>
    /// Shows the evade sprite once per success, because happened is cleared right after.
    /// </summary>
    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (targ != Source) return;
        if (happened)
        {
            BattleText.FloatingSprite(targ, "evade", 0);
            happened = false;
        }
    }

    /// <summary>
    /// Skips the roll when Source is not the target, is disrupted or stunned, or is being hit by
    /// its own team. It also skips battle boosts that target only friendly characters.
    /// </summary>
    public void OnTargetedAbilityPreLogic(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (targ != Source) return;

        if (Source.Disrupted()) return;

        if (Source.Stunned()) return;

        if (src.SameTeam(targ)) return;

        if (ability.isBattleBoost && ability.TargetsOnlyFriendly()) return;

        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (BattleManager.NoChance) cachedRand = -1;
        if (cachedRand <= _Chance)
        {
            src.Evaded = true;
            targ.Evading = true;
            happened = true;
            ba = ability;
            // From mission 3 on, a successful evade also calls a tutorial HUD step.
            if (Account.CurrentMission >= 3) TutorialManager.Instance.BattleHUD_ThirdBattle_Guardian();
        }

    }

    public void OnDestroy()
    {
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnVisualImpact -= OnVisualImpact;
        bm.OnAbilityComplete -= OnAbilityComplete;
        bm.OnTargetedAbilityPreLogic -= OnTargetedAbilityPreLogic;
    }

}
