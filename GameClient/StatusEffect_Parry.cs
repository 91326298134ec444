/*
 * Stacked buff that raises the chance of every evade effect on the target's active abilities, one
 * step per charge up to ChargeLimit. It is destroyed when damage is applied to the target while
 * the target is evading. Activate adds the first charge and subscribes to targeted damage applied.
 * Deactivate subtracts chance from the evade effects and removes the effect from the target;
 * OnObjectDestroy calls Deactivate.
 */
using UnityEngine;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Parry : StatusEffect_Stacked
{
    #region Variables
    private bool shouldRemove;
    #endregion

    public StatusEffect_Parry() { }

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        IncreaseEffect();
        Name = "Parry";
        BattleManager.Instance.OnTargetedDamageApplied += OnTargetedDamageApplied;
    }

    public override void IncreaseEffect()
    {
        // Once Charges reaches ChargeLimit, further increases change neither the chance nor the
        // charges.
        if (Charges < ChargeLimit)
        {
            foreach (BattleAbility ability in Target.ActiveAbilities)
            {
                var evadeStatus = ability.BattleAbilityEffects.Where(t => t._EffectType == Models.EffectTypes.Evade).ToList();
                foreach (BattleAbilityEffect eff in evadeStatus)
                {
                    Debug.Log("Found Evade, Increasing Multiplier ["+eff.AbilityEffectRef.Chance+"]");
                    // Each step adds the effect's base chance times Multiplier: with base 20 and
                    // Multiplier 0.5, a chance starting at 20 reaches 30 after one charge and 40
                    // after two.
                    eff._Chance += eff.AbilityEffectRef.Chance * Multiplier;
                    Debug.Log("Chance [" + eff._Chance + "]");
                }
            }           
            base.IncreaseEffect();
        }
    }
    
    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
    {
        if(targ == Target)
        {
            // Any damage applied to the target while it is evading destroys this effect.
            if(targ.Evading)
            {
                Debug.Log("Evading! Lose this!");
                Destroy(this);
            }
        }
    }

    public override void Deactivate()
    {
        foreach (BattleAbility ability in Target.ActiveAbilities)
        {
            var evadeStatus = ability.BattleAbilityEffects.Where(t => t._EffectType == Models.EffectTypes.Evade).ToList();
            foreach (BattleAbilityEffect eff in evadeStatus)
            {
                Debug.Log("Found Evade, Increasing Multiplier");
                eff._Chance -= eff.AbilityEffectRef.Chance * Multiplier;
                Debug.Log("Chance [" + eff._Chance + "]");
            }
        }
        Target.RemoveEffect(this);
    }

    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src,BattleAbility ability)
    {
        BattleManager.Instance.OnTargetedDamageApplied += OnTargetedDamageApplied;
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_34";
    }
}
