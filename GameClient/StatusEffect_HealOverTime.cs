/*
 * Heals the target at each round end while a battle is in progress. All heal-over-time effects on
 * one character share its Stacks and HealOverTimeAmount counters. Each tick adds its rounded-up
 * potency, and the tick that brings Stacks up to the number of such effects applies the pooled
 * heal and resets both counters.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_HealOverTime : StatusEffect_Timed_EveryRound
{

    //Description:
    //Invokes heal over time effect for target

    #region Variables
    public bool alreadyApplied = false;
    #endregion

    #region General Effect Methods

    public StatusEffect_HealOverTime() {}

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        // A target at zero Defense or below gets no activation and no round-end subscription.
        if (Target.Defense <= 0)
        {
            //If we magically have zero defense at this point... don't register any heal effects.
            return;
        }

        base.Activate();
        bm.OnRoundEndIn += OnRoundEndIn;
        Name = "Heal Over Time";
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

            foreach (StatusEffect se in Target.ActiveEffects)
            {
                if (se.Type == Models.EffectTypes.HealOverTime)
                {
                    dotCount++;
                }
            }

            Target.Stacks += 1;
            Target.HealOverTimeAmount += Mathf.CeilToInt(Potency);
            bm.CurrentAbility = AbilityRef;
            // Example with two effects of potency 2.4 and 3: the first tick leaves Stacks at 1 and
            // the amount at 3, and the second makes Stacks 2 and the amount 6 and heals 6. A dead
            // target skips the heal and keeps the counters.
            if (Target.Stacks >= dotCount && !Target.isDead)
            {
                Target.HealOverTimeAmount = Mathf.CeilToInt(Target.HealOverTimeAmount);
                Target.ApplyHeal(Source,AbilityRef,Target.HealOverTimeAmount);
                // An empty arrayPos skips the health-change display.
                if (AbilityRef.arrayPos.Count > 0)
                {
                    int h = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(h, "iS_HealOverTime");
                }
                Target.Stacks = 0;
                Target.HealOverTimeAmount = 0;
            }
        }
    }

    public override string GetIconId()
    {
        return "iS1_16";
    }

    #endregion
}
