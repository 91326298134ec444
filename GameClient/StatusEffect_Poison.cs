/*
 * Damages the target at each round end while a battle is in progress. All damage-over-time and
 * necrotic effects on one character share its Stacks and PoisonDamage counters. Each tick adds its
 * rounded-up potency; once Stacks reaches that count, the total is queued as a negative health
 * change, subtracted from Defense, and both counters reset.
 */
using UnityEngine;

using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Poison : StatusEffect_Timed_EveryRound
{

    //Description:
    //Invokes damage over time effect for target

    #region Variables
    public bool alreadyApplied = false;
    #endregion

    #region General Effect Methods

    public StatusEffect_Poison() { }

    public override void Init()
    {
        base.Init();
        Negative = true;
    }

    public override void Activate()
    {
        // Zero or negative Defense skips both activation and the round-end subscription.
        if (Target.Defense <= 0)
        {
            //If we magically have zero defense at this point... don't register any poison effects.
            return;
        }
        base.Activate();
        bm.OnRoundEndIn += OnRoundEndIn;
        Name = "Poison";
    }

    public override void IncreaseEffect()
    {
        base.IncreaseEffect();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        bm.OnRoundEndIn -= OnRoundEndIn;
    }

    public void OnRoundEndIn(int AccountRefID)
    {
        if (BattleManager.Instance.InProgress)
        {
            int dotCount = 0;

            // Both the damage-over-time and necrotic types count toward the number of ticks needed
            // before the pooled damage lands.
            foreach (StatusEffect se in Target.ActiveEffects)
            {
                if (se.Type == Models.EffectTypes.DamageOverTime)
                {
                    dotCount++;
                }
                if (se.Type == Models.EffectTypes.NecroticDOT)
                {
                    dotCount++;
                }
            }
            Target.Stacks += 1;
            Target.PoisonDamage += Mathf.CeilToInt(Potency);
            bm.CurrentAbility = AbilityRef;
            if (Target.Stacks >= dotCount)
            {
                if (bm.SuddenDeath)
                {
                    // In sudden death the pooled damage doubles: potencies 3 and 4 from two
                    // effects queue -14.
                    Target.PoisonDamage *= 2;
                }
                Target.PoisonDamage = Mathf.CeilToInt(Target.PoisonDamage);
                Target.QueueHealthChange(Source, AbilityRef, -Target.PoisonDamage, false);
                // Defense is lowered here as well as through the queued health change.
                Target.Defense -= Target.PoisonDamage;
                if (AbilityRef.arrayPos.Count > 0)
                {
                    int h = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(h, "iS_Poison");
                }
                Target.Stacks = 0;
                Target.PoisonDamage = 0;
            }
        }
    }

    public override string GetIconId()
    {
        return "iS1_1";
    }

    #endregion
}
