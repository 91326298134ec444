/*
 * Protection status effect whose only behaviour is its icon and giving way to a newer effect of
 * the same type on the same target. That newer effect removes this instance whatever its source or
 * strength.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Protect_StoneBased : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
    }

    protected override string IconId()
    {
        return "iS29";
    }

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type)
        {
            return;
        }

        if (model.Target != Data.Target)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
    }
}
