using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using Models = TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Absorbs incoming damage up to its strength, then removes itself.
/// </summary>
public class StatusEffect_Shield : StatusEffect 
{


    //Description:
    //Shields characters from damage, creates a shield component to visualize the shield
    public float strength;

    #region General Effect Methods

    /// <summary>
    /// Called when this component is constructed
    /// </summary>
    public StatusEffect_Shield() { }

    /// <summary>
    /// Called when this effect is initialized
    /// </summary>
    public override void Init()
    {
        base.Init();
        Negative = false;
        // Handlers are hooked in Init, before Activate, so removal must go through Deactivate.
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnVisualImpact += OnVisualImpact;
    }

    /// <summary>
    /// Called when the ability begins to execute this effect
    /// </summary>
    public override void Activate()
    {
        if(Target == null)
        {
            //This is a massive error we should not be here.
            return;
        }
        base.Activate(); //Required by StatusEffect
        Name = "Shield";
        // Strength starts at Potency and only decreases as damage is absorbed.
        strength = Potency;
        IncreaseEffect();
    }

    /// <summary>
    /// Removes any other shield on the target
    /// </summary>
    public override void IncreaseEffect()
    {
        base.IncreaseEffect();
        // Only the first Shield found is checked, so an older shield is replaced by the new one.
        StatusEffect sse = null; //after the for loop, if any shields are found in ActiveEffects this will be set to that reference 
        foreach(StatusEffect se in Target.ActiveEffects)
        {
            if(se.Type == Models.EffectTypes.Shield)
            {
                sse = se;
                break;
            } 
        }
        // When this instance is the first found, nothing is removed.
        if(sse != null && sse != this)
        {
            Target.RemoveEffect(sse);
        }
    }

    /// <summary>
    /// Called after the target has been acquired by this ability
    /// </summary>
    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        base.AffectTarget(src, ability);
        if (Target == null)
        {
            return;
        }
        // The visual loads only when the caster shields itself; other targets load it on visual
        // impact.
        if (Target == src)
        {
            LoadShield();
        }
    }

    public override void InstantAffectTarget(CharacterManager src, BattleAbility ability)
    {
        base.InstantAffectTarget(src, ability);
        // Instant application also runs the normal target path so the visual appears without an
        // impact event.
        AffectTarget(src, ability);
    }

    public override string GetDisplayValue()
    {
        // Rounds up, so 0.2 strength left shows as 1.
        return Mathf.CeilToInt(strength).ToString();
    }

    /// <summary>
    /// Conditional to accept and allocate damage that would otherwise be applied to the Target character. 
    /// Requires the use of event listeners and garbage disposal after use. 
    /// </summary>
    /// <param name="targ">The target that would received the damage, likely to be the target using this shield</param>
    /// <param name="src">Likely to be this shield's target</param>
    /// <param name="ability">The ability from which damage originated</param>
    /// <param name="value">The value that the target is to receive</param>
    private void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float value)
    {
        if(targ == Target)
        {
            // A hit at or above strength breaks the shield and passes on the rest: strength 30
            // against 50 lets 20 through.
            if(value >= strength)
            {
                value = value - strength;
                strength = 0;
                // For that effect type the shield is removed at once; otherwise removal waits for
                // the visual impact.
                if (BattleAbility.AbilityHasEffectType(ability, Models.EffectTypes.DamageNoLifesteal))
                {
                    targ.RemoveEffect(this);
                }

            }else
            {
                strength -= value;
                value = 0;
            }
        }
    }

    private void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (targ == Target)
        {
            LoadShield();

            // Removal is delayed to impact so the shield stays visible until the hit lands.
            if (strength <= 0)
            {
                targ.RemoveEffect(this);
                targ.UIBattleCharacterNode.UpdateStatusEffect();
            }
        }
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    /// <summary>
    /// Required call for classes which inherit from baseclass StatusEffect, called for disposal of this gameobject.
    /// Now, Deactivate is a policy of implementors to implement however their situation dictates, one might decrement
    /// the efffect character skills if this effect has a role in decreasing or making more effective, one's own abilities
    /// </summary>
    public override void Deactivate()
    {
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnVisualImpact -= OnVisualImpact;
        StatusEffectVFX_Shield s = Target.WorldObject.GetComponent<StatusEffectVFX_Shield>();
        if(s != null)
        {
            Destroy(s);
        }
        base.Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_9";
    }

    private void LoadShield()
    {
        // At most one shield visual per character.
        if(Target.WorldObject.GetComponent<StatusEffectVFX_Shield>() != null)
        {
            return;
        }
        StatusEffectOverride pseo = null;

        // A visual override comes from the cinematic when there is one, else from the target's own
        // object.
        if (AbilityRef != null)
        {
            if (AbilityRef.CinematicAbilityRef == null)
            {
                pseo = Target.WorldObject.GetComponent<StatusEffectOverride>();
            }
            else
            {
                pseo = AbilityRef.CinematicAbilityRef.gameObject.GetComponent<StatusEffectOverride>();
            }
        }
        // Skips the visual if the shield was already removed before it loaded.
        if (Target.HasStatusEffect(this.Type))
        {
            StatusEffectVFX_Shield s = Target.WorldObject.AddComponent<StatusEffectVFX_Shield>();
            s.Init("Shield", Target.WorldObject, Models.EffectTypes.Shield, "b_Origin", string.Empty, pseo);
        }
    }

    #endregion
}
