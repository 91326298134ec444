/*
 * Stacked buff that adds Potency to the target's Offense for each charge and grows an optional
 * GrowthEffect on the target's object. It is destroyed after the target completes a non-generated
 * ability other than the one that applied it, if an effect of the same type was on the target when
 * that ability started. Deactivate unsubscribes, subtracts Potency and removes the effect;
 * OnObjectDestroy calls Deactivate.
 */
using UnityEngine;

public class StatusEffect_Prime : StatusEffect_Stacked
{
    public bool shouldRemove;
    public GrowthEffect ge;
    public float Blend;

    public StatusEffect_Prime() { }

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        BattleManager.Instance.OnAbilityActivated += OnAbilityActivated;
        BattleManager.Instance.OnAbilityComplete += OnAbilityComplete;
        // ge stays null when the target object has no GrowthEffect, and every use checks for that.
        ge = Target.WorldObject.GetComponent<GrowthEffect>();
        if(ge != null)
        {
            ge.Init();
        }
        IncreaseEffect();
        Name = "Prime";
    }

    public override void IncreaseEffect()
    {
        if(ge != null)
        {
            ge.IncreaseEffect();
        }
        base.IncreaseEffect();
        // Each charge adds Potency to Offense: with Potency 5, two charges raise it by 10.
        Target.Offense += Potency;
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
    {
        if (Target == src)
        {
            foreach (StatusEffect se in Target.ActiveEffects)
            {
                // The flag becomes true when any active effect on the target shares this effect's
                // type.
                if (se.Type == this.Type)
                {
                    shouldRemove = true;
                    return;
                }
            }
            shouldRemove = false;
        }
    }

    public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
    {
        if (src == Target)
        {
            if ( ability.AbilityRef.AbilityType != TorlaNex.MightAndMayhem.Client.Models.AbilityTypes.Generated)
            {
                // Completing the ability stored in AbilityRef never removes the effect.
                if (ability != AbilityRef) {
                    if (shouldRemove)
                    {
                        Destroy(this);
                    }
                }
            }
        }
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override void Deactivate()
    {
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnAbilityComplete -= OnAbilityComplete;
        Target.Offense -= Potency;
        Target.RemoveEffect(this);
    }

    public override string GetIconId()
    {
        return "iS1_10";
    }
}
