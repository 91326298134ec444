using UnityEngine;

/// <summary>
/// An Impact action triggers a visual impact for a ability effect
/// This action is tied to a single ability effect to help resolve any targeting issues
/// This action will fail if the source character is not in the battle
/// </summary>
public class CA_Impact : CA_BaseAction {

    public int AbilityEffectId;      // Id of the ability Effect that activates the Impact
    BattleAbility battleAbility;    // Reference to the associated Battle Ability

    /// <summary>
    /// Initialize action. Called when object is selected in Cinematics Editor
    /// </summary>
    public override void OnLoad()
    {
        base.OnLoad();
        ActionType = CineModAction.Impact;

        //Link required events
        BattleEvents.OnAbilityEffectActivated += OnAbilityEffectActivated;
    }

    /// <summary>
    /// Unsubscribing here pairs with the subscription in OnLoad, so an unloaded action stops
    /// caching abilities.
    /// </summary>
    public override void OnUnload()
    {
        base.OnUnload();

        //UnLink required events
        BattleEvents.OnAbilityEffectActivated -= OnAbilityEffectActivated;
    }

    /// <summary>
    /// The ability is cached only when the effect matches both this action's source character and
    /// AbilityEffectId; other effects leave any earlier cached ability in place.
    /// </summary>
    private void OnAbilityEffectActivated(BattleAbilityEffect abilityEffect, CharacterManager target, ref bool value)
    {
        if (abilityEffect == null)
            return;
        if (abilityEffect.SourceAbility == null)
            return;

        if (Source != abilityEffect.SourceAbility.SourceCharacter)
            return;
        
        if (AbilityEffectId != abilityEffect.EffectId)
            return; //This action is not linked to this ability effect

        battleAbility = abilityEffect.SourceAbility;
    }

    /// <summary>
    /// Activates the impact when called
    /// </summary>
    public override void OnActivate()
    {
        base.OnActivate();

        if (SubTargets == null)
            return;
        // Nothing plays until a matching effect activation has set battleAbility, so that event
        // must fire before this action activates.
        if (battleAbility == null)
        {
            return;
        }

        //Perform impact for each target in the ability, targeting is already handled by Cinematics system
        foreach(var target in SubTargets)
        {
            if (target == null)
                continue; //No target

            BattleEvents.VisualImpact(battleAbility, target);
        }
    }
}
