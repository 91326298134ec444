/*
 * Turns the target into a statue and sets every damage amount allocated to it to zero while the
 * effect is active. On a visual impact, if the target carries the statue effect and has no
 * MaterialSwapper yet, a swapper is added, the animator is paused and an enter prefab is spawned
 * and kept in fx1. Deactivate spawns the exit prefab, tells the enter effect's Stoneform to end,
 * removes the swapper, restores animator speed and unsubscribes.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Status effect Statue (i.S1_29) 
/// 
/// Turns the target to stone and blocks all damage to it
/// </summary>
public class StatusEffect_Statue: StatusEffect_Timed_EveryRound {

    /// <summary>
    /// Instance of the enter prefab, kept so Deactivate can end its Stoneform.
    /// </summary>
    public GameObject fx1;


    public override void Init() {
        base.Init();

        bm.OnVisualImpact += OnVisualImpact;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        Negative = false;
    }


    public override void Activate() {
        base.Activate();
        Name = "Statue";
    }


    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        if (Target == targ) {
            if (targ.HasStatusEffect(EffectTypes.StatueEffect)) {
                // The MaterialSwapper also marks the target as already a statue, so repeated
                // impacts do not spawn the enter effect again.
                if (targ.WorldObject.GetComponent<MaterialSwapper>() == null) {
                    targ.WorldObject.AddComponent<MaterialSwapper>().Init("Statue");

                    targ.WorldObject.GetComponent<Animator>().speed = 0f;

                    GameObject statuePrefab = (GameObject)Resources.Load("Cinematic/Prefabs/Statue_Enter");
                    fx1 = (GameObject)Instantiate(statuePrefab, Target.WorldObject.transform.position, statuePrefab.transform.rotation);

                }
            }
        }
    }

    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage) {
        if(targ == Target) {
            
            // Any amount routed to the target through this event becomes 0, whatever the source or
            // ability.
            damage = 0f;
            
        }
    }



    public override void Deactivate() {
        base.Deactivate();

        // Base cleanup runs first. If the target or its object is gone, the visual restore and the
        // unsubscribes below do not run.
        if(Target == null || Target.WorldObject == null) {
            return;
        }
        
        MaterialSwapper ms = Target.WorldObject.GetComponent<MaterialSwapper>();
        if (ms != null) {
            GameObject statuePrefab = (GameObject)Resources.Load("Cinematic/Prefabs/Statue_Exit");
            Instantiate(statuePrefab, Target.WorldObject.transform.position, statuePrefab.transform.rotation);
            if (fx1 != null) {
                Stoneform stoneform = fx1.GetComponent<Stoneform>();
                if (stoneform != null) {
                    stoneform.end();
                }
                else {
                    Debug.Log("Couldn't find stoneform");
                }
            }
            Destroy(ms);
        }



        // Speed 1 undoes the pause set on impact.
        Target.WorldObject.GetComponent<Animator>().speed = 1f;

        bm.OnVisualImpact -= OnVisualImpact;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
    }

    public override string GetIconId() {
        return "iS1_29";
    }

    public override string GetStatusEffectSpriteId() {
        return "statue";
    }
}
