/*
 * Folds repeated Charge applications on the same target into this one effect by cancelling the new
 * instance and adding its stacks, capped at five.
 */
using System;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using Math = System.Math;

public class StatusEffect_Charge : StatusEffect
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
        return "iS43";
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

		cancelApplication = true;
		// Example: 4 current stacks and 3 incoming give 5.
		Stacks = Math.Min(5, Stacks + model.Stacks);
	}
}
