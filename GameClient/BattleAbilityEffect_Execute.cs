using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_Execute : BattleAbilityEffect {
    public BattleAbilityEffect_Execute() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
    }
    /// <summary>
    /// Instantly defeats each target whose remaining defense ratio is at or below the multiplier,
    /// unless it carries the Infinity status.
    /// </summary>
    public override void PerformLogic(CharacterManager src, BattleAbility ability) {
        base.PerformLogic(src, ability);
        
        //returns back if the source and ability don't match
        if (src != Source) return;
        if (ability != AbilityRef) return;
        // One roll covers all targets, and this roll ignores NoChance.
        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();

        //returns if the list of targets is completely empty
        if (cachedTargets.Count == 0) return;

        if (cachedRand <= _Chance) {
            //iterates through the cachedTargets list
            foreach (CharacterManager targ in cachedTargets) {
                if (!targ.Evading) {
                    //checks to see if the defense of the target is less or equal to the Effect multiplier so that you can execute opponents
                    if ((targ.Defense / targ.CachedCharacter.Defense) <= _Multiplier && !targ.HasStatusEffect(EffectTypes.DONOTUSE_Infinity)) {
                        happened = true;
                        // Damage equal to the current defense brings the target to exactly zero.
                        targ.ApplyDamage(Source, AbilityRef, targ.Defense, true);
                    }
                }
            }
        }
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability) {
        // AffectTarget repeats the source and ability checks only through cachedRand and happened,
        // which PerformLogic set.
        if (cachedRand <= _Chance) {
            if(happened){
	            for (int i = 0; i < cachedTargets.Count; i++) {
	                if (AbilityRef.arrayPos.Count > 0) {
	                    int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
		                BattleManager.FindHealthChange(res, string.Empty);
		            }
		        }
	            BattleText.StaticSprite("execute", 0,new Vector3(0, 0.25f, 0),true);
	            happened = false;
	        }
        }
    }
}
