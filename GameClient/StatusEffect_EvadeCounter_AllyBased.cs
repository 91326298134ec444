/*
 * Supplies an icon id and drops itself whenever another effect of its type is added to the same
 * target, so the incoming copy takes its place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_EvadeCounter_AllyBased : StatusEffect
{
	public StatusEffect_EvadeCounter_AllyBased()
	{
	}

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
		return "iS69";
	}

	/// <summary>
	/// This handler leaves cancelApplication untouched, so the newer copy replaces this one.
	/// </summary>
	private void OnStatusEffectAdded(TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel model, ref bool cancelApplication)
	{
		if (model.Type != Data.Type)
			return;
		if (model.Target != Data.Target)
			return;
		TargetCharacter.RemoveEffect(this);
	}
}
