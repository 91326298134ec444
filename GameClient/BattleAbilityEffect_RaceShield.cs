/*
 * Gathers the targets hit by its ability, then applies a race-shield status to each when that
 * ability's visual impact fires. ExecuteLogic only records targets. OnVisualImpact picks an icon
 * from BaseValue read as a race, applies the effect to every recorded target and empties the list,
 * so each impact applies it once per target.
 */
using System.Collections.Generic;

public class BattleAbilityEffect_RaceShield : BattleAbilityEffect {
    /// <summary>
    /// Holds targets between execution and the visual impact; the list has no duplicates and is
    /// emptied after each impact.
    /// </summary>
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);

        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove() {
        base.Remove();

        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }
    
    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        // Blocks a second entry if ExecuteLogic runs for the same target more than once before the
        // impact. A null target can still be added once.
        if (this.targets.Contains(target))
            return;

        this.targets.Add(target);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target) {
        if (this.SourceAbility == null)
            return;

        // Impacts from other abilities are ignored, including those of other effects sharing the
        // event.
        if (this.SourceAbility != ability)
            return;

        if (this.targets.Count == 0)
            return;

        // BaseValue is cut to an int and read as a CharacterRaces value; any race not listed below
        // keeps this default icon.
        int icon = 5127; //Race Shield Weasel
        switch((TorlaNex.MightAndMayhem.Client.Models.CharacterRaces)(int)this.BaseValue) {
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Human:
                icon = 5128; //Race Shield Human
                break;
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Dwarf:
                icon = 5129; //Race Shield Dwarf
                break;
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Machine:
                icon = 5130; //Race Shield Machine
                break;
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Toad:
                icon = 5132; //Race Shield Toad
                break;
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Elf:
                icon = 5133; //Race Shield Elf
                break;
            case TorlaNex.MightAndMayhem.Client.Models.CharacterRaces.Lifeborn:
                icon = 5134; //Race Shield Plantkin
                break;
        }
        
        foreach(var t in this.targets) {
            // Null entries that ExecuteLogic let in are skipped here.
            if (t == null)
                continue;

            // The race number goes into the stacks argument and the Multiplier into the height
            // argument.
            t.ApplyEffect(this,
                TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_Wi_RaceShield, //Status Effect
                icon, //Icon
                (int)this.BaseValue, //Race
                this.Multiplier, //Effect Strength
                false, false, true, string.Empty, string.Empty);
        }

        this.targets.Clear();
    }
}
