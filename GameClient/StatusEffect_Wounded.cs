/*
 * Timed negative effect, named Injured, that reduces heals involving the target by Potency, never
 * below zero, while it is active. It hooks the battle manager's heal allocation events in Activate
 * and unhooks them in Deactivate, changing the amount through the ref parameter.
 */
using UnityEngine;

public class StatusEffect_Wounded : StatusEffect_Timed_EveryRound
{
    public override void Init()
    {
        base.Init();
        Negative = true;
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Injured";
        BattleManager.Instance.OnHealAllocation += OnHealAllocation;
        BattleManager.Instance.OnTargetedHealAllocation += OnTargetedHealAllocation;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        BattleManager.Instance.OnHealAllocation -= OnHealAllocation;
        BattleManager.Instance.OnTargetedHealAllocation -= OnTargetedHealAllocation;
    }

    void OnTargetedHealAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float value)
    {
        if (targ == Target)
        {
            // Example: a heal of 30 with Potency 10 becomes 20, and a heal of 5 becomes 0.
            value = Mathf.Max(0f, value - Potency);
        }
    }

    void OnHealAllocation(CharacterManager src, BattleAbility ability, ref float value)
    {
        // Here the target is the healer, so heals it gives are reduced as well.
        if (src == Target)
        {
            value = Mathf.Max(0f, value - Potency);
        }
    }

    public override string GetIconId()
    {
        return "iS1_2";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "wounded";
    }

}
