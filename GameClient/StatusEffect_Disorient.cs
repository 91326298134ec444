/*
 * While hooked, adds one AP to the cost of each of the target's active abilities at each round
 * start of the player's account, so a cost of 3 becomes 4. The hook is made in Init and dropped in
 * Deactivate.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_Disorient : StatusEffect_Timed
{
	public override void Init ()
	{
		base.Init ();
		Negative = true;

		bm.OnRoundStartIn += OnRoundStartIn;
	}

	public override void Activate ()
	{
		base.Activate ();
		
		Name = "Disoriented";
	}

	public void OnRoundStartIn(int AccountRefID)
	{
		if (bm.CachedBattleData.GetPlayerAccount().ID == AccountRefID)
		{
			foreach(BattleAbility a in Target.ActiveAbilities)
			{
				a.APCost ++;
			}
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
		bm.OnRoundStartIn -= OnRoundStartIn;
    }

    public override string GetIconId()
    {
        return "iS1_3";
    }
}
