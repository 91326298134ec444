using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for Mark of Light effect
/// </summary>
public class BattleAbilityEffect_MarkOfLight : BattleAbilityEffect_ApplyEffect
{
	/// <summary>
	/// All behaviour comes from BattleAbilityEffect_ApplyEffect; this type only gives the effect
	/// its own class.
	/// </summary>
	public BattleAbilityEffect_MarkOfLight()
		: base()
	{
	}
}
