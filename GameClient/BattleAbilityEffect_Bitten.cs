/*
 * Inherits the apply-effect per-target roll and status application unchanged, adding nothing.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Bitten : BattleAbilityEffect_ApplyEffect
{
	
	// Use this for initialization
	public BattleAbilityEffect_Bitten() {}

}
