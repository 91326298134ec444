/*
 * Stacking debuff that lowers the target's Offense by Potency for each charge, never below zero,
 * and gives it back on deactivation. Activate subscribes to the battle manager's ability events.
 * When the target activates an ability while carrying a Bramble, Backlash or Vampire effect,
 * removal is flagged. The next non-passive ability the target completes then destroys this
 * component, and OnObjectDestroy runs Deactivate.
 */
using UnityEngine;

// Reduces target's Offense stat
public class StatusEffect_Weaken : StatusEffect_Stacked
{
    bool shouldRemove = false;
    /// <summary>
    /// A negative value means no clamp happened; otherwise it holds the Offense that was actually
    /// removed.
    /// </summary>
    float change = -1f;

    public override void Init()
    {
        base.Init();
        Negative = true;
    }

    public override void Activate()
    {
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        IncreaseEffect();
        Name = "Weaken";
    }

    public override void IncreaseEffect()
    {
        // Charges past ChargeLimit are ignored, so Offense drops only once per allowed charge.
        if (Charges < ChargeLimit)
        {
            base.IncreaseEffect();

            // Example: Offense 3 with Potency 5 sets change to 3 and Offense to 0, and Deactivate
            // adds 3 back. Offense 10 with Potency 4 drops to 6 and gets Potency back.
            if (Target.Offense - Potency <= 0)
            {
                change = Target.Offense;
            }

            Target.Offense = Mathf.Max(0f, Target.Offense - Potency);
        }
    }

    public override void Deactivate()
    {
        BattleManager.Instance.OnAbilityComplete -= OnAbilityComplete;
        BattleManager.Instance.OnAbilityActivated -= OnAbilityActivated;
        BattleManager.Instance.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;

        if (change >= 0f)
        {
            Target.Offense += change;
        }
        else
        {
            Target.Offense += Potency;
        }
        
        Target.RemoveEffect(this);
    }

    public void OnAbilityActivated(CharacterManager source, BattleAbility ability)
    {
        if (Target == source)
        {
            foreach (StatusEffect effect in Target.ActiveEffects)
            {
                if (effect.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Bramble || effect.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Backlash || effect.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Vampire)
                {
                    shouldRemove = true;
                    return;
                }
            }
            Debug.Log("Didn't find a / Backlash / Weaken, setting should remove to true");
            // Reset on each activation by the target, so only its latest ability decides removal.
            shouldRemove = false;
        }
    }

    public void OnTargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability)
    {
        // Targeted activations run the same check, keyed on the source.
        OnAbilityActivated(source, ability);
    }

    public void OnAbilityComplete(CharacterManager source, BattleAbility ability)
    {
        if (source == Target && ability.AbilityRef.AbilityType != TorlaNex.MightAndMayhem.Client.Models.AbilityTypes.Passive && shouldRemove == true)
        {
            GameObject.Destroy(this);
        }
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_4";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "weaken";
    }
}
