/*
 * Adds Potency to the target's Offense once per allowed charge. The buff removes itself after the
 * target completes a non-passive ability, if the target already had an effect of this Type when it
 * activated that ability. shouldRemove carries that decision from activation to completion.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using System;

public class StatusEffect_Buff : StatusEffect_Stacked
{
    private bool shouldRemove;

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        IncreaseEffect();
        Name = "Buff";
    }

    public override void IncreaseEffect()
    {
        // Increases beyond ChargeLimit skip both the stacked base increase and the Offense bonus.
        if(Charges<ChargeLimit)
		{
			base.IncreaseEffect ();
	        Target.Offense += Potency;
		}
    }

    public override void Deactivate()
    {
        // Only the current Potency is subtracted, and only once.
        Target.Offense -= Potency;
        bm.OnAbilityComplete -= OnAbilityComplete;
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        Target.RemoveEffect(this);
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
    {
        if(Target==src)
        {
            // Any effect of the same Type on the target marks the buff for removal, including this
            // one if it is in the list.
            foreach (StatusEffect e in Target.ActiveEffects)
            {
                if (e.Type == Type)
                {
                    shouldRemove = true;
                    return;
                }
            }
            shouldRemove = false;
        }
    }

    /// <summary>
    /// A targeted activation is judged by its source, the same way as an untargeted one.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        OnAbilityActivated(src, ability);
    }

    public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
    {
        if (src == Target)
        {
            if (ability.AbilityRef.AbilityType != AbilityTypes.Passive && shouldRemove)
                Destroy(this);
        }
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_5";
    }
}
