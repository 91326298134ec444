using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for shroud effect
/// Extends BattleAbilityEffect_ApplyEffect
/// </summary>
public class BattleAbilityEffect_Shroud : BattleAbilityEffect_ApplyEffect
{
	/// <summary>
	/// All behaviour comes from BattleAbilityEffect_ApplyEffect.
	/// </summary>
	public BattleAbilityEffect_Shroud()
		: base()
	{		
	}
}
