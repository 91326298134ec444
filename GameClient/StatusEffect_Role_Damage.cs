/*
 * Raises the damage dealt by its target by Potency times Stacks. A new effect of the same type on
 * the same target removes this one rather than being cancelled, so the newest copy replaces the
 * older.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_Role_Damage : StatusEffect
{
	public StatusEffect_Role_Damage()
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
		return "iS58";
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
		// Compares against the effect's source, not the damage target, so outgoing damage is
		// boosted. Example: 100 with Potency 0.05 and Stacks 3 becomes 115.
		if (this.TargetCharacter == effect.SourceCharacter)
		{
			damage += damage * this.Potency * (float)this.Stacks;
		}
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
		// cancelApplication is left false, so the incoming copy proceeds while this one is
		// removed.
		this.TargetCharacter.RemoveEffect(this, null);
	}
}
