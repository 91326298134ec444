/*
 * Cuts the damage its target takes by Stacks times Potency. A new effect of the same type on the
 * same target removes this one rather than being cancelled, so the newest copy replaces the older.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_Role_Tank : StatusEffect
{
	public StatusEffect_Role_Tank()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnDamageAllocation += this.OnDamageAllocation;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnDamageAllocation -= this.OnDamageAllocation;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
	}

	protected override string IconId()
	{
		return "iS60";
	}

	private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
	{
		if (effect == null)
		{
			return;
		}
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != target)
		{
			return;
		}
		// Example: 200 damage with Stacks 1 and Potency 0.25 becomes 150; damage arriving with a
		// null effect passes unchanged.
		damage -= damage * (float)this.Stacks * this.Potency;
	}

	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		if (model.Type != this.Data.Type)
		{
			return;
		}
		if (model.Target != this.Data.Target)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}
}
