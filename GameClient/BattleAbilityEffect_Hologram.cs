/*
 * When the owner finishes loading into the battle, it becomes a Hologram of a randomly chosen
 * character from another team. Init subscribes to the load event and Remove unsubscribes.
 * ExecuteLogic adds nothing beyond the base class. The handler does nothing if the owner already
 * has a Hologram status or the battle has ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect makes a character a reference of another one at the start of the battle until they Intro.
/// </summary>
public class BattleAbilityEffect_Hologram : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);
    }

    void OnCharacterLoaded(CharacterManager character)
    {

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != character)
            return;


        if (SourceCharacter.HasStatusEffect(EffectTypes.Hologram))
            return;

        if (BattleSystem.CurrentBattle.BattleEnded)
        {
            return;
        }

        // The effects are stripped before the enemy list is built, so they are gone even when no
        // opposing character is found.
        SourceCharacter.RemoveAllEffects();

        // Select random enemy character
        var characters = (from cm in BattleManager.Instance.CharacterManagers
            where cm.TeamId != SourceCharacter.TeamId
            select cm.CachedCharacter.CharacterID).ToList();

        if (characters.Count == 0)
            return;

        // The index is floor(random × count). With three enemies and a roll of 0.7 it is
        // floor(2.1) = 2, the third ID. The chosen CharacterID is passed as the effect's value.
        SourceCharacter.ApplyEffect(this, EffectTypes.Hologram, 5112, -1, characters[UnityEngine.Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat()*characters.Count)], false, false, true, "iS52", "Hologram_Intro");
    }
}
