using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect lowers a target's offense by its potency, never below 0, and restores it when it ends
/// </summary>
public class StatusEffect_Shrink : StatusEffect_Timed_EveryRound
{
    private GameObject ShrinkEffect;
    /// <summary>
    /// -1 marks that offense was not clamped; otherwise this holds the offense actually removed.
    /// </summary>
    private float change = -1;

    #region General Effect Methods

    public StatusEffect_Shrink() { }

    public override void Init()
    {
        base.Init();
        Negative = true;
        bm.OnVisualImpact += OnVisualImpact;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Shrink";
        IncreaseEffect();
        ShrinkEffect = (GameObject)Resources.Load("Cinematic/Prefabs/Voodoo_Bang");
    }

    public override void IncreaseEffect()
    {
        base.IncreaseEffect();
        // When Potency would push offense below zero, only the existing offense is taken, so
        // Deactivate returns that. With offense 3 and potency 5, 3 is removed and later restored.
        if ((Target.Offense - Potency) <= 0)
        {
            change = Target.Offense;
        }
        Target.Offense = Mathf.Max(0,Target.Offense - Potency);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // The Shrinker visual goes only when no Shrink remains on the target.
        if (Target.NumStatusEffect(Models.EffectTypes.Shrink) == 0)
        {
            Shrinker s = Target.WorldObject.GetComponent<Shrinker>();
            if (s != null)
            {
                Destroy(s);
            }
        }
        // With change at 0 the clamp took nothing, so nothing is added back.
        if(change >= 0)
        {
            Target.Offense += change;
        }else {
            Target.Offense += Potency;
        }
        bm.OnVisualImpact -= OnVisualImpact;
    }

    /// <summary>
    /// The sequence of events after the Target has been acquired, gives way to a visual looking shruken animation
    /// </summary>
    private void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (Target == targ)
        {
            if (targ.HasStatusEffect(Models.EffectTypes.Shrink))
            {
                StartCoroutine(visualShrink(0.25f,targ));
            }
        }
    }

    /// <summary>
    /// Applied when the BattleAbility.INSTANT bit is true, evokes the same visual display found in the OnVisualImpact method
    /// </summary>
    public override void InstantAffectTarget(CharacterManager src, BattleAbility ability)
    {
        base.InstantAffectTarget(src, ability);
        if (Target == src)
        {
            if (src.HasStatusEffect(Models.EffectTypes.Shrink))
            {
                StartCoroutine(visualShrink(0.25f, src));
            }
        }
    }

    private System.Collections.IEnumerator visualShrink(float delay, CharacterManager t)
    {
        yield return new WaitForSeconds(delay);
        // One Shrinker and one burst per character, even when stacks overlap.
        if (t.WorldObject.GetComponent<Shrinker>() == null)
        {
            t.WorldObject.AddComponent<Shrinker>();
            Instantiate(ShrinkEffect, t.WorldObject.transform.position, ShrinkEffect.transform.rotation);
        }
    }

    

    public override string GetIconId()
    {
        return "iS1_26";
    }
    public override string GetStatusEffectSpriteId()
    {
        return "shrink";
    }

    #endregion
}
