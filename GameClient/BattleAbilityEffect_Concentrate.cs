/*
 * Applies this effect's status to its source at the end of any round in which the source activated
 * no ability. The flag abilityCast is cleared at the start of each of the source's own rounds, set
 * by any activation the source makes, and read at the end of that round. Targeted activations are
 * sent through the same handler as untargeted ones. Init adds the four handlers and OnDestroy
 * removes them.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Concentrate : BattleAbilityEffect
{
    /// <summary>
    /// False from the start of the source's round until the source activates an ability; only its
    /// value at the end of the round matters.
    /// </summary>
    private bool abilityCast;

    public BattleAbilityEffect_Concentrate()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnRoundStartOut += OnRoundStartOut;
        bm.OnRoundEndIn += OnRoundEndIn;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnAbilityActivated += OnAbilityActivated;
    }

    public void OnRoundStartOut(int AccountRefID)
    {
        if (Source.CachedAccount.ID == AccountRefID)
        {
            abilityCast = false;
        }
    }

    public void OnRoundEndIn(int AccountRefID)
    {
        // The account check keeps other players' rounds from applying the status; the flag check
        // means a single activation this round cancels it.
        if (Source.CachedAccount.ID == AccountRefID && !abilityCast)
            Source.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef);//apply status effect
    }

    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        // The target is dropped, so a targeted activation counts exactly like an untargeted one.
        OnAbilityActivated(src, ability);
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
    {
        //only affects when source uses a move
        if (src == Source)
            abilityCast = true;
    }

    public void OnDestroy()
    {
        bm.OnRoundStartOut -= OnRoundStartOut;
        bm.OnRoundEndIn -= OnRoundEndIn;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        bm.OnAbilityActivated -= OnAbilityActivated;
    }
}
