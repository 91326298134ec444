/*
 * Shows one battle tooltip for an ability or a status effect. Each static Show overload builds a
 * TooltipData, and Show(TooltipData) stores it in the static cachedData before asking DisplayUI to
 * create the "BattleAbilityTooltip" view. Init on that new instance reads cachedData a frame later
 * to fill the labels, colour the AP badge and slide the container up. Show ignores a repeat of the
 * same data object and any call within 0.3 s of the last accepted one. Hide closes both this
 * tooltip and any BattleCharacterTooltip.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityTooltip : iManager
{
    /// <summary>
    /// A plain text snapshot of what the tooltip shows, filled by one of three constructors; the
    /// parameterless one leaves every field null.
    /// </summary>
    public class TooltipData
    {
        public enum Types
        {
            Active,
            Passive,
            StatusEffect
        }

        public string               Title;
        public string               Info;
        public string               Description;
        public string               APCost;
        public string               IconAtlas;
        public string               IconId;
        public Types				Type;
        
        public TooltipData()
        {
        }

        /// <summary>
        /// For example, IconAtlasID 3 and IconID 12 give IconAtlas "iA3" and IconId "iA3_12".
        /// APCost is filled here even for passive abilities, so the cost badge stays visible for
        /// them.
        /// </summary>
        public TooltipData(Ability ability, BattleCharacterModel character)
        {
            Title           = ability.Name;
            Info            = ability.AbilityType == AbilityTypes.ActiveAbility ?
                                "Ability" : "Passive Trait";
            Description     = ability.GetDescription(character.Offense, character.Defense);
            APCost          = ability.APCost.ToString();
            IconAtlas       = "iA" + ability.IconAtlasID.ToString();
            IconId          = IconAtlas + "_" + ability.IconID.ToString();
            Type            = ability.AbilityType == AbilityTypes.ActiveAbility ? 
                                Types.Active : Types.Passive;
        }
        
        /// <summary>
        /// Same as the battle-model constructor, except that passives get an empty APCost, which
        /// makes Init_Sequence hide both the cost label and its background.
        /// </summary>
        public TooltipData(Ability ability, CharacterManager character)
        {
            Title           = ability.Name;
            Info            = ability.AbilityType == AbilityTypes.ActiveAbility ?
                                "Ability" : "Passive Trait";
            Description     = ability.GetDescription(character.Offense, character.Defense);
            APCost          = ability.AbilityType == AbilityTypes.ActiveAbility ?
                                ability.APCost.ToString() : string.Empty;
            IconAtlas       = "iA" + ability.IconAtlasID.ToString();
            IconId          = IconAtlas + "_" + ability.IconID.ToString();
            Type            = ability.AbilityType == AbilityTypes.ActiveAbility ? 
                                Types.Active : Types.Passive;
        }
        
        /// <summary>
        /// Name and icon come from the first entry of effects, so that list must hold at least one
        /// effect. The description draws on the icon as a whole, and the atlas is fixed to "iS1".
        /// </summary>
        public TooltipData(StatusEffectIcon effectData)
        {
            StatusEffect effect = effectData.effects[0];
            Title       = effect.Name;
            Info        = string.Format("Status Effect");
            Description = GetStatusEffectDescription(effectData);
            APCost      = string.Empty;
            IconAtlas   = "iS1";
            IconId      = effect.GetIconId();
            Type        = Types.StatusEffect;
        }

        /// <summary>
        /// The "Beginner's Luck" name is checked before the type switch and overrides its text;
        /// types without a case fall through to "Effect not found".
        /// </summary>
        private string GetStatusEffectDescription(StatusEffectIcon effectData)
        {
            var effect = effectData.effects[0];
            if (effect.Name == "Beginner's Luck")
            {
                return "Reduces damage taken.";
            }
            // Most texts combine the icon's GetTotalPotency and GetMaxTurns, and several types
            // share the same wording.
            switch (effect.Type)
            {
                case EffectTypes.AttackStatChange                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + ".";
                case EffectTypes.DamagePotencyChange                     :
                     return "Increases ² for next ability used by " + effectData.GetTotalPotency().ToString();
                case EffectTypes.EvadeChance                     :
                     return "Reduces ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";
                case EffectTypes.FollowupAttack                     :
                     // With GetMaxTurns 2 this reads "in 2 rounds", with 1 it reads "in 1 round",
                     // and with 0 or less it reads "at the end of next round."
                     return "Will transform into a Werewolf " + (effectData.GetMaxTurns() > 0 ? "in " + effectData.GetMaxTurns() + " round" + (effectData.GetMaxTurns() > 1 ? "s" : string.Empty) : "at the end of next round.");
                case EffectTypes.NextAbilityAttackCostChange                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";
                case EffectTypes.NextAbilityAttackDamagePotencyChange                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";
                case EffectTypes.NextActionAttackModifier                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + ".";
                case EffectTypes.NextTurnAttackModifier                     :
                     return "Increases effect of associated ability for each Combo point.";
                case EffectTypes.NextAbilityAttackAPCostChange                     :
                     return "Increases cost of attacker's next ability by 1 AP.";
                case EffectTypes.BecomePolitical                     :
                     return "Will be KO'd in " + effectData.GetMaxTurns().ToString() + " round(s).";
                case EffectTypes.DisableTraitForTurns                     :
                     return "Disables trait for " + effectData.GetMaxTurns().ToString() + " round(s).";
                case EffectTypes.HackingToOwnedTransformat                     :
                     return "Will be KO'd in " + effectData.GetMaxTurns().ToString() + " round(s).";
                case EffectTypes.HowToTrainYourDragon                     :
                     return "Will remain a Dragon for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.IncreaseNextTargetEffectiveAttack                     :
                     return "Increases damage of incoming attacks by " + effectData.GetTotalPotency().ToString() + " for the current turn.";    
                case EffectTypes.Incapacitate                     :
                     // Incapacitate, like Stun below, always says "turn" in the singular, whatever
                     // the count.
                     return "Stunned for " + effectData.GetMaxTurns().ToString() + " turn.";    
                case EffectTypes.PotencyChange                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";    
                case EffectTypes.SetNextTargetEffectiveAttack                     :
                     return "Increases damage of incoming attacks by " + effectData.GetTotalPotency().ToString() + " for the current turn.";    
                case EffectTypes.SetNextHealDamageAttackModifiers                     :
                     return "Increases damage of incoming attacks by " + effectData.GetTotalPotency().ToString() + " for the current turn.";    
                case EffectTypes.SetNextTargetStat                     :
                     return "Cannot use abilities for the remainder of the round.";    
                case EffectTypes.StatBasedHeal                     :
                     return "Heals by " + effectData.GetTotalPotency().ToString() + " each round for " + effectData.GetMaxTurns().ToString() + " round(s)."; 
                case EffectTypes.StatBasedHealBuff                     :
                    return "Reduces healing by " + effectData.GetTotalPotency().ToString() + " for " + effectData.GetMaxTurns().ToString() + " round(s).";  
                case EffectTypes.RemainAsWolf:
                    // Counts of 100 or more are not shown as a number; the text only says the
                    // character transformed.
                    if (effectData.GetMaxTurns() < 100)
                        return "Will remain a Werewolf for " + effectData.GetMaxTurns().ToString() + " round" + (effectData.GetMaxTurns() > 1 ? "s" : string.Empty) + ".";    
                    else
                        return "Transformed into a Werewolf!";
                case EffectTypes.ChanceForDamageToBeHealing                     :
                     // Shows the effect's own Multiplier through GetRoundedString instead of the
                     // icon's potency, as RageReactiveAttack also does.
                     return "Abilities will convert " + effect.Multiplier.GetRoundedString() + "% of damage to healing for the current turn.";    
                case EffectTypes.NextAbilityAttackModifier                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + ".";    
                case EffectTypes.ParryIncreasesEvadeChance                     :
                     return "Provides an additional Evade chance for each Parry point. Removed on the next Evade.";    
                case EffectTypes.DamageOverTime                     :
                    return "Deals " + effectData.GetTotalPotency().ToString() + " damage each round for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.StatBasedDamage                     :
                    return "Deals " + effectData.GetTotalPotency().ToString() + " damage each round for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.Frogify                     :
                     return "Will remain a Frog for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.PercentAttackStatChange                     :
                     return "Increases ² by " + effectData.GetTotalPotency().ToString() + " .";    
                case EffectTypes.RageForcedAttack                     :
                     // Names the effect's source character, while Revive below reads its target's
                     // Defense.
                     return "Forced to attack " + effect.Source.CachedCharacter.GetName() + " for 1 turn.";    
                case EffectTypes.Revive                     :
                     // The amount is the target's Defense times Multiplier, followed by Duration,
                     // with "turn" pluralised above 1.
                     return "Returns to battle with " + (effect.Target.CachedCharacter.Defense * effect.Multiplier).ToString() + " ⁰ " + effect.Duration.ToString() + " turn" + (effect.Duration > 1 ? "s" : string.Empty); 
                case EffectTypes.IncomingDamageIncrease                     :
                     return "Increases damage of incoming attacks by " + effectData.GetTotalPotency().ToString() + " for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.Absorb                     :
                     // Absorb and AbsorbShield use GetDisplayValue instead of the total potency.
                     return "Absorbs " + effectData.GetDisplayValue() + " damage before it is destroyed.";    
                case EffectTypes.AttackStatReduction                :
                     return "Reduces ² by " + effectData.GetTotalPotency().ToString() + " for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.DeathAvoidance                     :
                     return "Enemies can not target this character for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.BattleLust                     :
                     return "Cannot use abilities until healed or damaged.";    
                case EffectTypes.NextAbilityAPCostIncrease                     :
                     return "Next ability used costs additional AP.";    
                case EffectTypes.Invulnerable                     :
                     return "Cannot take damage for the remainder of the round.";    
                case EffectTypes.Stealth                     :
                     return "Fighter is hidden until taking damage or using an ability.";    
                case EffectTypes.Stun                     :
                     return "Stunned for " + effectData.GetMaxTurns().ToString() + " turn.";    
                case EffectTypes.StatReduction                     :
                     return "Reduces ² by " + effectData.GetTotalPotency().ToString() + " for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.RageReactiveAttack                     :
                     return "Reflects " + effect.Multiplier.GetRoundedString() + "% of damage back to attackers. Lasts " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.Chickenify                     :
                     return "Will remain a Chicken for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                case EffectTypes.AbsorbShield                     :
                     return "Absorbs " + effectData.GetDisplayValue() + " damage before it is destroyed.";    
                case EffectTypes.NextAbilityAttackReduction                     :
                     return "Reduces ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";    
                case EffectTypes.DamagePotencyReduction                     :
                     return "Reduces ² by " + effectData.GetTotalPotency().ToString() + " for the next ability used.";    
                case EffectTypes.HealingReduction                     :
                     return "Reduces healing by " + effectData.GetTotalPotency().ToString() + " for " + effectData.GetMaxTurns().ToString() + " round(s).";    
                default:
                     return "Effect not found";
            }
        }
    }
    
    /// <summary>
    /// Hands data from the static Show to the next instance's Init. It is never cleared, so after
    /// Hide, passing the same object to Show again is still ignored.
    /// </summary>
    static TooltipData      cachedData;
    
    public UILabel          Title;
    public UILabel          Info;
    public UILabel          Description;
    public UILabel          APCost;
    public UISprite         APCostBG;
    public UISprite         Icon;
    public GameObject		Container;

    /// <summary>
    /// Starts at MinValue so the first Show always passes the 0.3 s throttle.
    /// </summary>
    static DateTime lastActivation = DateTime.MinValue;
    public static void Show(Ability ability, BattleCharacterModel character)
    {
        Show(new TooltipData(ability, character));
    }
    
    public static void Show(Ability ability, CharacterManager character)
    {
        Show(new TooltipData(ability, character));
    }
    
    public static void Show(StatusEffectIcon statusEffectIconData)
    {
        // Only the status-effect overload plays a click, and it plays even when Show then rejects
        // the tooltip.
        SoundManager.ExecuteSoundEvent("BattleMenuClick");
        Show(new TooltipData(statusEffectIconData));
    }
    
    public static void Show(TooltipData data)
    {
        if (data == cachedData)
        {
            return;
        }

        // The timestamp is taken before the HUD check, so a call that finds no HUD still blocks
        // the next 0.3 s; a call 0.2 s after an accepted one returns here with nothing hidden.
        if ((ServerTime.Now - lastActivation).TotalSeconds < 0.3f)
        {
            return;
        }
        lastActivation = ServerTime.Now;
        
        // Hide runs before the HUD check, so an open tooltip closes even when no new one can be
        // created; in that case cachedData keeps its old value.
        Hide();
        if (APBattleHUD.instance == null)
        {
            return;
        }
        cachedData = data;
        DisplayUI("BattleAbilityTooltip", -2.5f, false);
    }
    
    /// <summary>
    /// Assigned only in Init_Sequence, one frame after creation, so a Hide during that first frame
    /// does not find the new tooltip.
    /// </summary>
    public static BattleAbilityTooltip		ActiveTooltip;
    
    /// <summary>
    /// Removes each view by its _mID; both tooltip kinds are closed together.
    /// </summary>
    public static void Hide()
    {
        if (ActiveTooltip != null)
        {
            RemoveUI(ActiveTooltip._mID);
        }

        if (BattleCharacterTooltip.ActiveTooltip != null)
        {
            RemoveUI(BattleCharacterTooltip.ActiveTooltip._mID);
        }
    }

    public override void Init()
    {
        base.Init();
        
        // Without cached data the view stays as created and is never registered as ActiveTooltip.
        if (cachedData == null)
        {
            return;
        }
        
        StartCoroutine(Init_Sequence());
    }
    
    System.Collections.IEnumerator Init_Sequence()
    {
        yield return null;
        ActiveTooltip				= this;
        Title.text                  = cachedData.Title;
        Info.text                   = cachedData.Info;
        Description.text            = cachedData.Description;
        APCost.text                 = cachedData.APCost;
        // An empty cost hides the badge; this covers status effects and CharacterManager passives.
        // Otherwise the text is parsed back to an int and the badge turns blue when current AP
        // covers it: cost 3 with AP 3 is blue, with AP 2 grey. Without a BattleManager the sprite
        // is left unchanged.
        if (cachedData.APCost == string.Empty)
        {
            APCost.enabled = false;
            APCostBG.enabled = false;
        }
        else if (BattleManager.Instance != null)
        {
            var cost = System.Convert.ToInt32(cachedData.APCost);
            if (BattleManager.Instance.AP >= cost)
            {
                APCostBG.spriteName = "circle_blue";
            }
            else
            {
                APCostBG.spriteName = "circle_gray";
            }
        }
        DisplayUtils.SetIcon(cachedData.IconAtlas, cachedData.IconId, Icon);
        
        // Two more frames pass after the new text is set before the description's size is read.
        yield return null;
        yield return null;
        
        // With relativeSize.y of 2 and a y scale of 20, the height is 2 × 20 + 135 = 175, and the
        // container tweens over 0.1 s to (0, 175, 0).
        float height = Description.relativeSize.y * Description.cachedTransform.localScale.y + 135;
        TweenPosition.Begin(Container, 0.1f, Vector3.up * height);
    }
}
