/*
 * In CompleteEffect, revives the target if it is at zero Defense or below while a battle is in
 * progress, restoring Multiplier times the character's stored Defense. The effect then destroys
 * itself in every case.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Reanimate : StatusEffect_Timed_EveryRound 
{
    public GameObject reanimateFX;

    //Description:
    //Brings character back to life

    #region General Effect Methods

    public StatusEffect_Reanimate() { }

    public override void Init()
    {
        base.Init();
        Negative = false;
		reanimateFX = (GameObject)Resources.Load("Cinematic/Prefabs/BattleBoosts/BattleBoost_Revive",typeof(GameObject));
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Reanimate";
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
    
    public override void CompleteEffect()
    {
		if (Target.Defense <= 0 && bm.InProgress)
        {
			// With stored Defense 200 and Multiplier 0.25, Revive is passed 50.
			Target.Revive(Target, AbilityRef, Target.CachedCharacter.Defense * Multiplier);
            BattleText.FloatingSprite(Target, "reanimate");
            Target.StartCoroutine(Target._reIdle(Target, 1.33f));
        }
        // Runs whether or not a revive happened, so the effect ends at completion either way.
        Destroy(this);
    }
    
    public override string GetIconId()
    {
        return "iS1_11";
    }

    #endregion
}
