/*
 * When the battle finishes loading, makes the effect's Source character invisible: its skinned
 * meshes and particle emission are switched off, its Animator is frozen, its blob shadow is hidden
 * and its UI icon is reset. The effect is then applied to Source itself. Init subscribes to
 * OnBattleLoaded and OnDestroy unsubscribes.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Stealth : BattleAbilityEffect
{
    public BattleAbilityEffect_Stealth() : base() { }
    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnBattleLoaded += this.OnBattleLoaded;
    }

    public void OnBattleLoaded()
    {
        //hide the skinned mesh renderer and stop particles on the target character if they have stealth
        SkinnedMeshRenderer[] skinnedMeshRenderers = Source.WorldObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < skinnedMeshRenderers.Length; ++i)
            skinnedMeshRenderers[i].enabled = false;

        var particles = Source.WorldObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
            particle.enableEmission = false;

        Source.WorldObject.GetComponent<Animator>().speed = 0;
        Source.blobShadow.gameObject.SetActive(false);

        DisplayUtils.SetCharacterIcon(-1, -1, Source.UIBattleCharacterNode._Sprite);

        // Source is both the caster and the receiver here.
        Source.ApplyEffect(Source, this, this.AbilityRef);
    }

    public void OnDestroy()
    {
        bm.OnBattleLoaded -= this.OnBattleLoaded;
    }
}
