/*
 * Builds the player-facing text for ability effects. GetDescription picks one formatter per effect
 * type, and each formatter builds a sentence from the effect's Chance, Multiplier, BaseValue and
 * TargetingMethod. Shared helpers fill in the parts: GetTargetingExtension gives the target
 * phrase, GetPotencyValue turns Multiplier times offense or defense into a rounded-up number, and
 * GetRoundedString turns a fraction into a whole percentage. The static potencyValue field carries
 * state between calls. The Damage, DamageChance and EMP descriptions write their raw damage into
 * it, and the DragonsBane, SilverBullet and Sunbeam descriptions read it, so those bonus lines
 * only reflect a real number after a damage description has been built.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Every formatter takes the fighter's current offense and defense, even those whose text ignores
/// them, so GetDescription can call all of them the same way.
/// </summary>
public static class AbilityEffectExtensions
{
	/// <summary>
	/// Raw, unrounded damage written by EffectDescription_Damage, _DamageChance and _EMP as
	/// Multiplier × offense. It starts at 0, so a DragonsBane, SilverBullet or Sunbeam description
	/// built before any of those reports 0 bonus damage. Because the field is static, it holds
	/// whatever the most recent of those calls wrote, whichever effect or fighter that call was
	/// for.
	/// </summary>
	private static float potencyValue = 0;

	/// <summary>
	/// Gets an ability effect's description.
	/// </summary>
	/// <returns>The ability effect's description, formatted.</returns>
	/// <param name="effect">Ability effect for which to fetch the description.</param>
	public static string GetDescription(this AbilityEffect effect,float offense,float defense)
	{
		// Each listed EffectType maps to the formatter of the same name, and that formatter's
		// string is returned directly. A new effect type needs both a case here and a formatter
		// below, or it falls through to the placeholder.
		switch(effect.EffectType)
		{
			case EffectTypes.Adrenaline:
				return EffectDescription_Adrenaline(effect,offense,defense);
			case EffectTypes.Ambush:
				return EffectDescription_Ambush(effect,offense,defense);
			case EffectTypes.Amp:
				return EffectDescription_Amp(effect,offense,defense);
			case EffectTypes.AmpChance:
				return EffectDescription_AmpChance(effect,offense,defense);
			case EffectTypes.APBoost:
				return EffectDescription_APBoost(effect,offense,defense);
			case EffectTypes.Backlash:
				return EffectDescription_Backlash(effect,offense,defense);
			case EffectTypes.Battery:
				return EffectDescription_Battery(effect,offense,defense);
			case EffectTypes.Berserker:
				return EffectDescription_Berserker(effect,offense,defense);
			case EffectTypes.Bitten:
				return EffectDescription_Bitten(effect,offense,defense);
			case EffectTypes.Blessed:
				return EffectDescription_Blessed(effect,offense,defense);
			case EffectTypes.Bloodlust:
				return EffectDescription_Bloodlust(effect,offense,defense);
			case EffectTypes.Buff:
				return EffectDescription_Buff(effect,offense,defense);
			case EffectTypes.Burst:
				return EffectDescription_Burst(effect,offense,defense);
			case EffectTypes.Cleanse:
				return EffectDescription_Cleanse(effect,offense,defense);
			case EffectTypes.Combo:
				return EffectDescription_Combo(effect,offense,defense);
			case EffectTypes.ComboPoison:
				return EffectDescription_ComboPoison(effect,offense,defense);
			case EffectTypes.Concentrate:
				return EffectDescription_Concentrate(effect,offense,defense);
			case EffectTypes.Counter:
				return EffectDescription_Counter(effect,offense,defense);
			case EffectTypes.CounterSlow:
				return EffectDescription_CounterSlow(effect,offense,defense);
			case EffectTypes.Cripple:
				return EffectDescription_Cripple(effect,offense,defense);
			case EffectTypes.Cursed:
				return EffectDescription_Cursed(effect,offense,defense);
			case EffectTypes.Damage:
				return EffectDescription_Damage(effect,offense,defense);
			case EffectTypes.DamageChance:
				return EffectDescription_DamageChance(effect,offense,defense);
			case EffectTypes.Damnation:
				return EffectDescription_Damnation(effect,offense,defense);
			case EffectTypes.DefBoost:
				return EffectDescription_DefBoost(effect,offense,defense);
			case EffectTypes.Discharge:
				return EffectDescription_Discharge(effect,offense,defense);
			case EffectTypes.Dispel:
				return EffectDescription_Dispel(effect,offense,defense);
			case EffectTypes.Disrupt:
				return EffectDescription_Disrupt(effect,offense,defense);
			case EffectTypes.DragonBlood:
				return EffectDescription_DragonBlood(effect,offense,defense);
			case EffectTypes.DragonsBane:
				return EffectDescription_DragonsBane(effect,offense,defense);
			case EffectTypes.Dominion:
				return EffectDescription_Dominion(effect,offense,defense);
			case EffectTypes.Doom:
				return EffectDescription_Doom(effect,offense,defense);
			case EffectTypes.EMP:
				return EffectDescription_EMP(effect,offense,defense);
			case EffectTypes.Enrage:
				return EffectDescription_Enrage(effect,offense,defense);
			case EffectTypes.Enrager:
				return EffectDescription_Enrager(effect,offense,defense);
			case EffectTypes.Evade:
				return EffectDescription_Evade(effect,offense,defense);
			case EffectTypes.Execute:
				return EffectDescription_Execute(effect,offense,defense);
			case EffectTypes.Exposed:
				return EffectDescription_Exposed(effect,offense,defense);
			case EffectTypes.ExposedDmg:
				return EffectDescription_ExposedDmg(effect,offense,defense);
			case EffectTypes.Fester:
				return EffectDescription_Fester(effect,offense,defense);
			case EffectTypes.FirstStrike:
				return EffectDescription_FirstStrike(effect,offense,defense);
			case EffectTypes.Freeze:
				return EffectDescription_Freeze(effect,offense,defense);
			case EffectTypes.Guardian:
				return EffectDescription_Guardian(effect,offense,defense);
			case EffectTypes.Heal:
				return EffectDescription_Heal(effect,offense,defense);
			case EffectTypes.HealChance:
				return EffectDescription_HealChance(effect,offense,defense);
			case EffectTypes.HealOverTime:
				return EffectDescription_HealOverTime(effect,offense,defense);
			case EffectTypes.Hoard:
				return EffectDescription_Hoard(effect,offense,defense);
			case EffectTypes.Immunity:
				return EffectDescription_Immunity(effect,offense,defense);
			case EffectTypes.Infect:
				return EffectDescription_Infect(effect,offense,defense);
			case EffectTypes.InjuryDmg:
				return EffectDescription_InjuryDmg(effect,offense,defense);
			case EffectTypes.Invigorate:
				return EffectDescription_Invigorate(effect,offense,defense);
			case EffectTypes.LifeDrain:
				return EffectDescription_LifeDrain(effect,offense,defense);
			case EffectTypes.Lycanthropy:
				return EffectDescription_Lycanthropy(effect,offense,defense);
			case EffectTypes.MarkOfLight:
				return EffectDescription_MarkOfLight(effect,offense,defense);
			case EffectTypes.Meditate:
				return EffectDescription_Meditate(effect,offense,defense);
			case EffectTypes.Momentum:
				return EffectDescription_Momentum(effect,offense,defense);
			case EffectTypes.Necromancy:
				return EffectDescription_Necromancy(effect,offense,defense);
			case EffectTypes.Nightmare:
				return EffectDescription_Nightmare(effect,offense,defense);
			case EffectTypes.OffBoost:
				return EffectDescription_OffBoost(effect,offense,defense);
			case EffectTypes.Parry:
				return EffectDescription_Parry(effect,offense,defense);
			case EffectTypes.Poison:
				return EffectDescription_Poison(effect,offense,defense);
			case EffectTypes.PoisonDmg:
				return EffectDescription_PoisonDmg(effect,offense,defense);
			case EffectTypes.Polymorph:
				return EffectDescription_Polymorph(effect,offense,defense);
			case EffectTypes.Prime:
				return EffectDescription_Prime(effect,offense,defense);
			case EffectTypes.Provoke:
				return EffectDescription_Provoke(effect,offense,defense);
			case EffectTypes.Rampage:
				return EffectDescription_Rampage(effect,offense,defense);
			case EffectTypes.Reanimate:
				return EffectDescription_Reanimate(effect,offense,defense);
			case EffectTypes.Regeneration:
				return EffectDescription_Regeneration(effect,offense,defense);
			case EffectTypes.Repulse:
				return EffectDescription_Repulse(effect,offense,defense);
			case EffectTypes.Revive:
				return EffectDescription_Revive(effect,offense,defense);
			case EffectTypes.Sacrifice:
				return EffectDescription_Sacrifice(effect,offense,defense);
			case EffectTypes.Shield:
				return EffectDescription_Shield(effect,offense,defense);
			case EffectTypes.Shrink:
				return EffectDescription_Shrink(effect,offense,defense);
			case EffectTypes.Shroud:
				return EffectDescription_Shroud(effect,offense,defense);
			case EffectTypes.Shunt:
				return EffectDescription_Shunt(effect,offense,defense);
			case EffectTypes.SilverBullet:
				return EffectDescription_SilverBullet(effect,offense,defense);
			case EffectTypes.Sleep:
				return EffectDescription_Sleep(effect,offense,defense);
			case EffectTypes.Slow:
				return EffectDescription_Slow(effect,offense,defense);
			case EffectTypes.Statue:
				return EffectDescription_Statue(effect,offense,defense);
			case EffectTypes.Stealth:
				return EffectDescription_Stealth(effect,offense,defense);
			case EffectTypes.Stun:
				return EffectDescription_Stun(effect,offense,defense);
			case EffectTypes.Sunbeam:
				return EffectDescription_Sunbeam(effect,offense,defense);
			case EffectTypes.Thorns:
				return EffectDescription_Thorns(effect,offense,defense);
			case EffectTypes.TimeWarp:
				return EffectDescription_TimeWarp(effect,offense,defense);
			case EffectTypes.Toxic:
				return EffectDescription_Toxic(effect,offense,defense);
			case EffectTypes.Transmogrify:
				return EffectDescription_Transmogrify(effect,offense,defense);
			case EffectTypes.Turtle:
				return EffectDescription_Turtle(effect,offense,defense);
			case EffectTypes.Unstoppable:
				return EffectDescription_Unstoppable(effect,offense,defense);
			case EffectTypes.Weaken:
				return EffectDescription_Weaken(effect,offense,defense);
			case EffectTypes.WeakenDmg:
				return EffectDescription_WeakenDmg(effect,offense,defense);
			case EffectTypes.Wounded:
				return EffectDescription_Wounded(effect,offense,defense);
		}
		
		// Reached only for an EffectType not listed above, so an unhandled type shows this
		// placeholder instead of throwing.
		return "< Unknown Effect >";
	}
	
	/// <summary>
	/// Gets an ability effect's appended targeting method description.
	/// </summary>
	/// <returns>The description of the targeting method, formatted.</returns>
	/// <param name="effect">Ability effect to fetch targeting method against.</param>
	/// <param name="method">Method.</param>
	public static string GetTargetingExtension(this AbilityEffect effect, TargetingMethods method)
	{
		// The phrase comes from the effect's own TargetingMethod. Phrases are lower case because
		// formatters splice them into the middle of a sentence, e.g. "Damages " + "each enemy" + "
		// for 12.".
		switch(effect.TargetingMethod)
		{
			case TargetingMethods.TargetAll:
				return "each character";
			case TargetingMethods.TargetAllOpponents:
				return "each enemy";
			case TargetingMethods.TargetAllTeam:
				return "each ally";
			case TargetingMethods.TargetSelf:
				return "self";
			case TargetingMethods.TargetSingleOpponent:
				return "target enemy";
			case TargetingMethods.TargetSingleTeam:
				return "target ally";
			case TargetingMethods.TargetSingleCharacter:
				return "target character";
			case TargetingMethods.TargetRandomCharacter:
				return "random character";
			case TargetingMethods.TargetRandomOpponent:
				return "random enemy";
			case TargetingMethods.TargetRandomTeam:
				return "random ally";
			// Any TargetingMethod value not listed gives a readable fallback, so the surrounding
			// sentence still forms.
			default:
				return "unknown target";
		}
	}

	/// <summary>
	/// Gets an ability effect's potency value.
	/// </summary>
	/// <returns>The potency value based on the appropriate stat.</returns>
	/// <param name="effect">Ability effect the potency formula is based on.</param>
	/// <param name="offense">Current offense stat of fighter</param>
	/// <param name="defense">Current defense stat of fighter</param>
	public static string GetPotencyValue(this AbilityEffect effect, float offense,float defense)
	{
		// Only the Defense and Offense stats scale the number. Any other AffectedStat yields "0",
		// which then appears literally in sentences such as "Damages target enemy for 0.".
		switch(effect.AffectedStat)
		{
			case StatTypes.Defense:
				// CeilToInt rounds the product up to a whole number: Multiplier 0.75 with defense
				// 30 gives 22.5, shown as "23".
				return Mathf.CeilToInt(effect.Multiplier * defense).ToString();
			case StatTypes.Offense:
				// Same rule against offense: Multiplier 0.5 with offense 15 gives 7.5, shown as
				// "8".
				return Mathf.CeilToInt(effect.Multiplier * offense).ToString();
			default:
				return "0";
		}
	}
	
	/// <summary>
	/// Fixed text. Adrenaline ignores Chance, Multiplier and both stats.
	/// </summary>
	public static string EffectDescription_Adrenaline(this AbilityEffect effect,float offense,float defense)
	{
		return "As fighter "+Constants.DefenseCharacter+" is reduced, fighter gains "+Constants.OffenseCharacter+".";
	}
	
	public static string EffectDescription_Amp(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// A Chance below 1 is shown as a percentage by multiplying by 100 and printing the float
		// as is, e.g. Chance 0.5 gives "50% chance to gain ...". A Chance of 1 or more switches to
		// the unconditional wording. Most formatters below repeat this Chance < 1 split.
		if(effect.Chance<1)
		{
			// BaseValue is the AP amount, printed with float ToString, so 2 gives "+2 AP".
			output += ((effect.Chance * 100).ToString()+"% chance to gain +"+effect.BaseValue.ToString()+" AP at the beginning of next turn.");
		}
		else
		{
			output += ("Gains +"+effect.BaseValue.ToString()+" AP at the beginning of next turn.");
		}
		
		return output;
	}
	
	public static string EffectDescription_AmpChance(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// The AP amount is the literal 1 here. BaseValue does not affect this text, unlike
			// EffectDescription_Amp.
			output += ((effect.Chance * 100).ToString()+"% chance to gain +1 AP at the beginning of next turn.");
		}
		else
		{
			output += ("Gains +1 AP at the beginning of next turn.");
		}
		
		return output;
	}

	public static string EffectDescription_Ambush(this AbilityEffect effect,float offense,float defense)
	{
		// Multiplier is read as a fraction and shown as a percentage: 0.25 gives "25%".
		return "Gains Ambush, increasing "+Constants.OffenseCharacter+" for the next ability used by "+(effect.Multiplier*100).ToString()+"%. Ambush is lost after taking damage.";
	}
	
	public static string EffectDescription_APBoost(this AbilityEffect effect,float offense,float defense)
	{
		// Fixed text. No field of the effect is read.
		return "This ability's AP cost is reduced by 1 for each shielded ally.";
	}
	
	public static string EffectDescription_Backlash(this AbilityEffect effect,float offense,float defense)
	{
		string output = "When attacked, ";
		
		if(effect.Chance<1)
		{
			// The two branches supply their own spacing, because output already ends in "When
			// attacked, ".
			output += "has "+(effect.Chance * 100).ToString()+"% chance to reduce "+Constants.OffenseCharacter+" of the attacker's next ability used by ";
		}
		else
		{
			output += " reduces "+Constants.OffenseCharacter+" of the attacker's next ability used by ";
		}
		
		// The reduction amount comes from GetPotencyValue, so it scales with whichever stat
		// AffectedStat names, or shows "0" for any other stat.
		output += GetPotencyValue(effect,offense,defense);
		
		output += ".";
		
		return output;
	}

	public static string EffectDescription_Battery(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// The percentage goes through GetRoundedString rather than Chance × 100, so it is
			// always a whole number: 0.25 gives "25".
			return GetRoundedString(effect.Chance)+"% chance to gain an additional AP at the start of each round.";
		}

		return "Gains an additional AP at the start of each round.";
	}
	
	public static string EffectDescription_Berserker(this AbilityEffect effect,float offense,float defense)
	{
		// Fixed text. No field of the effect is read.
		return "When Enraged, Enrage "+Constants.OffenseCharacter+" buff is doubled.";
	}

	public static string EffectDescription_Bitten(this AbilityEffect effect,float offense,float defense)
	{
		// A BaseValue above 0 names a round count, with a plural unless it is exactly 1: 2 gives
		// "after 2 rounds", 1 gives "after 1 round". Zero or a negative value falls through to
		// "next round".
		if(effect.BaseValue>0)
		{
			return string.Format("The target will transform into a Werewolf after {0} round{1}.",effect.BaseValue.ToString(),(effect.BaseValue==1)?string.Empty:"s");
		}
		else
		{
			return "The target will transform into a Werewolf next round.";
		}
	}
	
	public static string EffectDescription_Blessed(this AbilityEffect effect,float offense,float defense)
	{
		// There is no Chance < 1 split, so a Chance of 1 still reads "100% chance".
		return "After being KO'd, "+(effect.Chance*100).ToString()+"% chance to summon a Blessed Ghost to aid allies.";
	}
	
	public static string EffectDescription_Bloodlust(this AbilityEffect effect,float offense,float defense)
	{
		string output = "KO'ing an enemy ";
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to increase "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		else
		{
			output += "increases "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		
		// The increase is the GetPotencyValue number, e.g. Multiplier 0.4 with offense 20 gives
		// "... used by 8.".
		output += GetPotencyValue(effect,offense,defense)+".";
		
		return output;
	}
	
	public static string EffectDescription_Buff(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to increase "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		else
		{
			output += "Increases "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		
		// The sentence is built as chance prefix, target phrase, " by ", then potency. Example:
		// Chance 1, TargetAllTeam, Offense stat, Multiplier 0.5 and offense 15 give "Increases
		// {OffenseCharacter} for the next ability used by each ally by 8.".
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense)+".";
		
		return output;
	}
	
	public static string EffectDescription_Burst(this AbilityEffect effect,float offense,float defense)
	{
		// Always phrased as a chance, so Chance 1 reads "100% chance".
		return (effect.Chance * 100).ToString()+"% chance for each ability to cost 0 AP when activated.";
	}
	
	/// <summary>
	/// Declared without "this", so this is not an extension method. GetDescription passes the
	/// effect as the first argument, which calls it the same way.
	/// </summary>
	public static string EffectDescription_Cleanse(AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to remove all negative status effects from ";
		}
		else
		{
			output += "Removes all negative status effects from ";
		}
		
		// The target phrase ends the sentence: "Removes all negative status effects from each
		// ally.".
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		
		output += ".";
		
		return output;
	}
	
	public static string EffectDescription_Combo(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// The point count is the literal 1 whatever BaseValue or Multiplier hold.
			output += (effect.Chance * 100).ToString()+"% chance to give self 1 Combo point.";
		}
		else
		{
			output += "Gives self 1 Combo point.";
		}
		
		return output;
	}
	
	public static string EffectDescription_ComboPoison(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// The float is concatenated without an explicit ToString. String concatenation
			// converts it the same way, so 0.5 still shows "50".
			output += (effect.Chance * 100)+"% chance to Poison ";
		}
		else
		{
			output += "Poisons ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		// GetPotencyValue is called twice with the same inputs, so the per-round Poison damage and
		// the per-Combo-point increase always show the same number.
		output += GetPotencyValue(effect,offense,defense);
		// BaseValue is the duration, with a plural unless it is exactly 1: 3 gives "3 rounds", 1
		// gives "1 round".
		output += " damage per round for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue==1)?string.Empty:"s")+". ";
		output += "Uses all Combo points, increasing Poison damage by ";
		output += GetPotencyValue(effect,offense,defense);
		output += " per point.";
		
		return output;
	}
	
	public static string EffectDescription_Concentrate(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Increases "+Constants.OffenseCharacter+" by ";
		output += GetPotencyValue(effect,offense,defense);
		// The stack limit of 3 exists only as literal text here.
		output += " after each round with no abilities used. Stacks up to 3 times.";
		
		return output;
	}
	
	public static string EffectDescription_Counter(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to counterattack enemy for ";
		}
		else
		{
			output += "Counterattacks enemy for ";
		}
		
		// The counterattack damage is the GetPotencyValue number, e.g. Multiplier 1 with offense
		// 12 gives "Counterattacks enemy for 12 damage after being attacked.".
		output += GetPotencyValue(effect,offense,defense);
		output += " damage after being attacked.";
		
		return output;
	}
	
	public static string EffectDescription_CounterSlow(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += "Has "+(effect.Chance * 100).ToString()+"% chance to give ";
		}
		else
		{
			output += "Gives ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// The AP increase is the literal 1. Multiplier and BaseValue are not read.
		output += " Trap, increasing the cost of an attacker's next ability by 1 AP.";
		
		return output;
	}
	
	public static string EffectDescription_Cripple(this AbilityEffect effect,float offense,float defense)
	{
		// The target phrase opens the sentence, e.g. "If target enemy is Injured,". Each branch
		// below supplies its own continuation.
		string output = "If "+GetTargetingExtension(effect,effect.TargetingMethod)+" is Injured,";
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to increase the cost of ";
		}
		else
		{
			output += " increases the cost of ";
		}
		
		output += "their next ability by 1 AP.";
		
		return output;
	}
	
	public static string EffectDescription_Cursed(this AbilityEffect effect,float offense,float defense)
	{
		// Always phrased as a chance, like EffectDescription_Blessed.
		return "After being KO'd, "+(effect.Chance*100).ToString()+"% chance to summon a Cursed Ghost to haunt enemies.";
	}
	
	public static string EffectDescription_Damage(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to damage ";
		}
		else
		{
			output += "Damages ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		
		output += GetPotencyValue(effect,offense,defense);
		output += ".";

		// After building the text, this stores the raw product Multiplier × offense, not rounded
		// up and always offense even when AffectedStat is Defense. EffectDescription_DragonsBane,
		// _SilverBullet and _Sunbeam compute their bonus from it. Example: Multiplier 1.5 with
		// offense 20 stores 30.
		potencyValue = effect.Multiplier * offense;
		
		return output;
	}
	
	public static string EffectDescription_DamageChance(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to damage ";
		}
		else
		{
			output += "Damages ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// Same layout as EffectDescription_Damage, but worded as "an additional" amount.
		output += " for an additional ";
		output += GetPotencyValue(effect,offense,defense);
		output += ".";

		// Overwrites the shared value exactly as EffectDescription_Damage does, so whichever
		// damage description ran last decides later bonus numbers.
		potencyValue = effect.Multiplier * offense;
		
		return output;
	}
	
	public static string EffectDescription_Damnation(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to Doom ";
		}
		else
		{
			output += "Dooms ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += ", instantly knocking them out after ";
		// BaseValue is the round count before the knock-out, with a plural unless it is exactly 1.
		output += effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_DefBoost(this AbilityEffect effect,float offense,float defense)
	{
		// Multiplier is a factor over 1, shown as the percentage above 1 and rounded up: 1.25
		// gives "25%". A Multiplier below 1 gives a negative figure.
		return "Increases "+Constants.DefenseCharacter+" by "+Mathf.CeilToInt((effect.Multiplier-1.0f)*100)+"%.";
	}
	
	public static string EffectDescription_Discharge(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Damages ";
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// The damage dealt on being KO'd is the GetPotencyValue number for the chosen targets.
		output += " by ";
		output += GetPotencyValue(effect,offense,defense);
		output += " when KO'd.";
		
		return output;
	}
	
	public static string EffectDescription_Dispel(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to remove all positive status effects from ";
		}
		else
		{
			output += "Removes all positive status effects from ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += ".";
		
		return output;
	}
	
	public static string EffectDescription_Disrupt(this AbilityEffect effect,float offense,float defense)
	{
		// Returns an empty string, so a Disrupt effect adds no visible text wherever
		// GetDescription's result is shown.
		return string.Empty;
	}
	
	public static string EffectDescription_Dominion(this AbilityEffect effect,float offense,float defense)
	{
		// Fixed text. No field of the effect is read.
		string output = "Only one ability may be used each turn.";
		
		return output;
	}
	
	public static string EffectDescription_Doom(this AbilityEffect effect,float offense,float defense)
	{
		// The chance goes through GetRoundedString with no Chance < 1 split, so Chance 1 reads
		// "100% chance". BaseValue gives the rounds until the knock-out.
		string output = "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to Doom the attacker, instantly knocking them out after ";
		output += effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_DragonBlood(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// Same shape as EffectDescription_Doom, with BaseValue as the length of the Dragon form.
		output += "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to transform into a Dragon for ";
		output += effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_DragonsBane(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// The bonus is the extra damage that Multiplier adds on top of the stored damage, rounded
		// up: potencyValue 30 and Multiplier 1.5 give ceil(45 − 30) = "15". If no damage
		// description has run yet, potencyValue is 0 and the text shows "0".
		output += "If target is a Dragon, deals an additional "+Mathf.CeilToInt(potencyValue * effect.Multiplier - potencyValue)+" damage.";
		
		return output;
	}
	
	public static string EffectDescription_EMP(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Damages ALL robots for ";
		output += GetPotencyValue(effect,offense,defense);
		output += ".";
		
		// Stores the raw Multiplier × offense just as EffectDescription_Damage does, so later
		// bonus descriptions build on this EMP damage.
		potencyValue = effect.Multiplier * offense;
		
		output += " Also stuns ALL robots for ";
		// The stun length is floored first, so 1.5 counts as 1.
		int amt = Mathf.FloorToInt(effect.BaseValue);
		output += amt.ToString();
		// An amt of 1 gives " turn.". Every other amt reaches the second branch, where BaseValue
		// cannot equal 1 because 1 would floor to 1, so the suffix is always "rounds". Examples: 2
		// gives "2 rounds.", 1.5 gives "1 turn.", 0 gives "0 rounds.".
		output += (amt==1)?" turn.":" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Enrage(this AbilityEffect effect,float offense,float defense)
	{
		string output = "After taking damage, ";
		
		// The unconditional branch starts with a space because output already ends in "After
		// taking damage, ".
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to increase "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		else
		{
			output += " increases "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		
		// Multiplier is a fraction turned into a whole percentage by GetRoundedString: 0.3 gives
		// "30%".
		output += GetRoundedString(effect.Multiplier);
		output += "%.";
		
		return output;
	}
	
	public static string EffectDescription_Enrager(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to Enrage ";
		}
		else
		{
			output += "Enrages ";
		}
		
		// Only the target phrase follows, e.g. "Enrages each ally.".
		output += GetTargetingExtension(effect,effect.TargetingMethod)+".";
		
		return output;
	}
	
	public static string EffectDescription_Evade(this AbilityEffect effect,float offense,float defense)
	{
		// Always phrased as a chance, so Chance 1 reads "100% chance to avoid incoming attacks.".
		return (effect.Chance * 100).ToString()+"% chance to avoid incoming attacks.";
	}
	
	/// <summary>
	/// Private, unlike the other formatters, so it is reachable only through GetDescription.
	/// </summary>
	private static string EffectDescription_Execute(this AbilityEffect effect,float offense,float defense)
	{
		// A Chance below 1 gives only the chance-to-KO sentence. The Defense threshold is
		// described only when Chance is 1 or more.
		if(effect.Chance<1)
		{
			return (effect.Chance * 100).ToString()+"% chance to instantly KO "+GetTargetingExtension(effect,effect.TargetingMethod)+".";
		}
		
		// Multiplier is the Defense fraction below which the KO happens: 0.2 gives "below 20%".
		return "Instantly KO's "+GetTargetingExtension(effect,effect.TargetingMethod)+" if attack reduces target's "+Constants.DefenseCharacter+" below "+effect.Multiplier*100+"%.";
	}
	
	public static string EffectDescription_Exposed(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to reduce the defenses of ";
		}
		else
		{
			output += "Reduces the defenses of ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		// The Defense reduction is the GetPotencyValue number and lasts only for the current turn.
		output += GetPotencyValue(effect,offense,defense);
		output += " for the current turn.";
		
		return output;
	}
	
	public static string EffectDescription_ExposedDmg(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to reduce the defenses of ";
		}
		else
		{
			output += "Reduces the defenses of ";
		}
		
		// Produces exactly the same text as EffectDescription_Exposed for the same effect and
		// stats.
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense);
		output += " for the current turn.";
		
		return output;
	}
	
	public static string EffectDescription_Fester(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Multiplier is the fraction of Injury converted to Poison, shown × 100: 0.5 gives
			// "50% of any Injury".
			output += (effect.Chance * 100).ToString()+"% chance to convert "+(effect.Multiplier * 100).ToString()+"% of any Injury into Poison";
		}
		else
		{
			output += "Converts "+(effect.Multiplier * 100).ToString()+"% of any Injury into Poison";
		}
		
		// BaseValue is the Poison duration, with a plural unless it is exactly 1.
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_FirstStrike(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// No number besides Chance is read. The AP cost of 0 is literal.
			return (effect.Chance * 100).ToString()+"% chance to make the first ability used in battle cost 0 AP.";
		}
		
		return "The first ability used in battle costs 0 AP.";
	}
	
	public static string EffectDescription_Freeze(this AbilityEffect effect,float offense,float defense)
	{
		// The chance always goes through GetRoundedString, with no split at 1.
		string output = "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to Freeze the attacker.";
		
		output += " Abilities cannot be used for ";
		string amount = string.Empty;
		// The BaseValue number itself is never printed. A value of 1 appends "round.", 0 appends "
		// the remainder of the current round.", and anything else appends "rounds.".
		if(effect.BaseValue==1)
		{
			amount = "round.";
		}
		else if(effect.BaseValue==0)
		{
			amount = " the remainder of the current round.";
		}
		else
		{
			amount = "rounds.";
		}
		
		output+=amount;
		
		return output;
	}
	
	public static string EffectDescription_Guardian(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// Multiplier is the fraction of teammates' damage redirected, shown × 100: 0.3 gives
			// "30%".
			return (effect.Chance * 100).ToString()+"% chance to redirect "+(effect.Multiplier * 100).ToString()+"% of all damage taken by teammates to self.";
		}
		
		return "Redirects "+(effect.Multiplier * 100).ToString()+"% of all damage taken by teammates to self.";
	}
	
	public static string EffectDescription_Heal(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to heal ";
		}
		else
		{
			output += "Heals ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		output += GetPotencyValue(effect,offense,defense);
		// The healed amount is followed by the Constants.DefenseCharacter symbol, e.g. "Heals
		// target ally for 12 {DefenseCharacter}.".
		output += " "+Constants.DefenseCharacter+".";
		
		return output;
	}
	
	public static string EffectDescription_HealChance(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to heal ";
		}
		else
		{
			output += "Heals ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// Same as EffectDescription_Heal, but worded as "an additional" amount.
		output += " for an additional ";
		output += GetPotencyValue(effect,offense,defense);
		output += " "+Constants.DefenseCharacter+".";
		
		return output;
	}
	
	public static string EffectDescription_HealOverTime(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to heal ";
		}
		else
		{
			output += "Heals ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		output += GetPotencyValue(effect,offense,defense);
		// BaseValue is the number of rounds the per-round heal lasts, with a plural unless it is
		// exactly 1.
		output += " "+Constants.DefenseCharacter+" per round for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Hoard(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// The cast to int truncates Multiplier toward zero, so 2.9 shows "up to 2 leftover
			// AP".
			output += GetRoundedString(effect.Chance) + "% chance to gain up to "+((int)effect.Multiplier).ToString()+" leftover AP at the beginning of next round.";
		}
		else
		{
			output += "Gains up to "+((int)effect.Multiplier).ToString()+" leftover AP at the beginning of next round.";
		}
		
		return output;
	}
	
	public static string EffectDescription_Immunity(this AbilityEffect effect,float offense,float defense)
	{
		// Multiplier is the fraction of Poison or Injury that remains, so the shown reduction is 1
		// − Multiplier: 0.75 gives 0.25, which GetRoundedString shows as "25".
		string output = "Reduces the effects of Poison or Injury by "+GetRoundedString(1.0f-effect.Multiplier)+"% of original value.";
		
		return output;
	}
	
	public static string EffectDescription_Infect(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "If target is Poisoned, ";
		
		if(effect.Chance<1)
		{
			// The chance is rounded by GetRoundedString, while the Poison share is printed as raw
			// Multiplier × 100.
			output += GetRoundedString(effect.Chance) + "% chance to add "+(effect.Multiplier * 100).ToString()+"% of existing Poison damage to incoming attack.";
		}
		else
		{
			output += "adds "+(effect.Multiplier * 100).ToString()+"% of existing Poison damage to incoming attack.";
		}
		
		return output;
	}
	
	public static string EffectDescription_InjuryDmg(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Multiplier is the healing-reduction fraction, turned into a whole percentage: 0.5
			// gives "50%".
			output += GetRoundedString(effect.Chance) + "% chance to reduce healing on target for "+GetRoundedString(effect.Multiplier)+"% of damage dealt";
		}
		else
		{
			output += "Reduces healing on target for "+GetRoundedString(effect.Multiplier)+"% of damage dealt";
		}
		
		// BaseValue is the duration, with a plural unless it is exactly 1.
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";

		return output;
	}
	
	public static string EffectDescription_Invigorate(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// GetPotencyValue already returns a string, so the extra ToString returns it unchanged.
		output += "Gains "+GetPotencyValue(effect,offense,defense).ToString()+" "+Constants.DefenseCharacter+" each time a team member uses an ability.";
		
		return output;
	}
	
	public static string EffectDescription_LifeDrain(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Multiplier is the share of damage returned as health, e.g. 0.25 gives "25% of damage
			// dealt". Neither branch adds a closing period.
			output += GetRoundedString(effect.Chance) + "% chance to steal health for "+ GetRoundedString(effect.Multiplier) +"% of damage dealt";
		}
		else
		{
			output += "Steals health for "+ GetRoundedString(effect.Multiplier) +"% of damage dealt";
		}
		
		return output;
	}
	
	public static string EffectDescription_Lycanthropy(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// Same shape as EffectDescription_DragonBlood, with BaseValue as the length of the
		// Werewolf form.
		output += "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to transform into a Werewolf for ";
		output += effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_MarkOfLight(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to allow ";
		}
		else
		{
			output += "Allows ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " to recover health for ";
		// Multiplier is the share of this turn's damage recovered as health, shown × 100.
		output += (effect.Multiplier * 100).ToString();
		output += "% of damage dealt this turn.";
		
		return output;
	}
	
	public static string EffectDescription_Meditate(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// No amount is given. Only Chance affects this text.
			output += GetRoundedString(effect.Chance) + "% chance to increase "+Constants.OffenseCharacter+" if no damage is taken this round.";
		}
		else
		{
			output += "Increases "+Constants.OffenseCharacter+" if no damage is taken this round.";
		}
		
		return output;
	}
	
	public static string EffectDescription_Momentum(this AbilityEffect effect,float offense,float defense)
	{
		// Multiplier is the share of Defense restored, shown × 100 with float formatting: 0.5
		// gives "50%".
		return "Restores "+(effect.Multiplier*100)+"% of "+Constants.DefenseCharacter+" after KO'ing an enemy.";
	}
	
	public static string EffectDescription_Necromancy(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// No target phrase is used. The KO'd ally is described as random in fixed text.
			output += GetRoundedString(effect.Chance) + "% chance to resurrect ";
		}
		else
		{
			output += "Resurrects ";
		}
		
		output += "a random KO'd ally after KO'ing an enemy.";
		
		return output;
	}
	
	public static string EffectDescription_Nightmare(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;

		if(effect.Chance<1)
		{
			// Both branches name the same GetPotencyValue damage for an already sleeping target.
			// Only the chance prefix differs.
			output += GetRoundedString(effect.Chance) + "% chance to put target to sleep. If target is already sleeping, deals "+ GetPotencyValue(effect,offense,defense) + " damage instead.";
		}
		else
		{
			output += "Puts target to sleep. If target is already sleeping, deals "+ GetPotencyValue(effect,offense,defense) + " damage instead.";
		}

		return output;
	}
	
	public static string EffectDescription_OffBoost(this AbilityEffect effect,float offense,float defense)
	{
		// Same formula as EffectDescription_DefBoost, applied to offense: Multiplier 1.25 gives
		// "25%".
		return "Increases "+Constants.OffenseCharacter+" by "+Mathf.CeilToInt((effect.Multiplier-1.0f)*100)+"%.";
	}

	public static string EffectDescription_Parry(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to give ";
		}
		else
		{
			output += "Gives ";
		}
		
		// Only the target phrase is variable. The extra Evade chance has no number here.
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " an additional Evade chance.";
		
		return output;
	}
	
	public static string EffectDescription_Poison(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Same concatenation as EffectDescription_ComboPoison's chance prefix.
			output += (effect.Chance * 100)+"% chance to Poison ";
		}
		else
		{
			output += "Poisons ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		output += GetPotencyValue(effect,offense,defense);
		// BaseValue is the number of rounds the per-round Poison damage lasts, with a plural
		// unless it is exactly 1.
		output += " damage per round for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";

		return output;
	}
	
	public static string EffectDescription_PoisonDmg(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Multiplier is the share of damage dealt again each round, shown as a whole
			// percentage by GetRoundedString.
			output += GetRoundedString(effect.Chance) + "% chance to deal additional damage to target for "+GetRoundedString(effect.Multiplier)+"% of damage dealt";
		}
		else
		{
			output += "Deals additional damage to target for "+GetRoundedString(effect.Multiplier)+"% of damage dealt";
		}
		
		output += " per round for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Polymorph(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to turn ";
		}
		else
		{
			output += "Turns ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// BaseValue is the length of the transformation, with a plural unless it is exactly 1.
		output += " into a Frog for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";

		return output;
	}
	
	public static string EffectDescription_Prime(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to increase "+Constants.OffenseCharacter+" by ";
		}
		else
		{
			output += "Increases "+Constants.OffenseCharacter+" by ";
		}
		
		// The increase is the GetPotencyValue number, followed by fixed text about there being no
		// limit.
		output += GetPotencyValue(effect,offense,defense)+". Primes have no limit.";

		return output;
	}
	
	public static string EffectDescription_Provoke(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;

		
		if(effect.Chance<1)
		{
			// Both branches assign rather than append, replacing the empty starting value. The
			// one-round duration is literal.
			output = (effect.Chance * 100).ToString()+"% chance to provoke "+GetTargetingExtension(effect,effect.TargetingMethod)+" to retaliate for one round.";
		}
		else
		{
			output = "Provokes "+GetTargetingExtension(effect,effect.TargetingMethod)+" to retaliate for one round.";
		}
		
		return output;
	}
	
	public static string EffectDescription_Rampage(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;

		if(effect.Chance<1)
		{
			// Only Chance affects this text. The per-AP damage has no number here.
			output += "Has a "+GetRoundedString(effect.Chance)+"% use the remaining AP to deal additional damage per AP consumed.";
		}
		else
		{
			output += "Consumes remaining AP to deal additional damage per AP consumed.";
		}

		return output;
	}
	
	public static string EffectDescription_Reanimate(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// The plural is added only when BaseValue is above 1, unlike the "== 1" tests
			// elsewhere, so 0 reads "0 turn". Multiplier is the Defense share restored, shown ×
			// 100.
			return (effect.Chance * 100).ToString()+"% chance to return to battle with "+(effect.Multiplier * 100).ToString()+"% "+Constants.DefenseCharacter+" "+effect.BaseValue.ToString() + " turn"+((effect.BaseValue>1)?"s":string.Empty) +" after being KO'd.";
		}

		return "Returns to battle with "+(effect.Multiplier * 100).ToString()+"% "+Constants.DefenseCharacter+" "+effect.BaseValue.ToString() + " turn"+((effect.BaseValue>1)?"s":string.Empty) +" after being KO'd.";
	}
	
	public static string EffectDescription_Regeneration(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// The heal always uses offense, whatever AffectedStat says, and is rounded up:
			// Multiplier 0.2 with offense 17 gives ceil(3.4) = "4". The symbol follows the number
			// with no space.
			return GetRoundedString(effect.Chance) + "% chance to heal self for "+Mathf.CeilToInt((float)effect.Multiplier * offense).ToString()+Constants.DefenseCharacter+" at the beginning of each round.";
		}
		
		return "Heals self for "+Mathf.CeilToInt((float)effect.Multiplier * offense).ToString()+Constants.DefenseCharacter+" at the beginning of each round.";
	}
	
	public static string EffectDescription_Repulse(this AbilityEffect effect,float offense,float defense)
	{
		string output = "When attacked, ";
		
		if(effect.Chance<1)
		{
			// Both branches follow "When attacked, ". The amount and duration come from
			// GetPotencyValue and BaseValue below.
			output += "has "+(effect.Chance * 100).ToString()+"% chance to reduce the defenses of ";
		}
		else
		{
			output += "Reduces the defenses of ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense);
		// BaseValue is how long the Defense reduction lasts, with a plural unless it is exactly 1.
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Revive(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += "Has "+(effect.Chance * 100).ToString()+"% chance to revive ";
		}
		else
		{
			output += "Revives ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// The revived health of 50% is literal and not taken from Multiplier.
		output += " with 50% health.";
		
		return output;
	}
	
	public static string EffectDescription_Sacrifice(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Heals ";
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		// The heal on being KO'd is the GetPotencyValue number, followed by the
		// Constants.DefenseCharacter symbol.
		output += GetPotencyValue(effect,offense,defense);
		output += " "+Constants.DefenseCharacter+" after being KO'd.";
		
		return output;
	}
	
	public static string EffectDescription_Shield(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Adds a shield to ";
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " that absorbs ";
		// The shield capacity is the GetPotencyValue number, e.g. Defense stat, Multiplier 0.5 and
		// defense 40 give "absorbs 20 damage".
		output += GetPotencyValue(effect,offense,defense);
		output += " damage before it is destroyed.";
		
		return output;
	}
	
	public static string EffectDescription_Shrink(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to Shrink ";
		}
		else
		{
			output += "Shrinks ";
		}
		
		// "the target" is fixed text here instead of a TargetingMethod phrase.
		output += "the target, reducing their "+Constants.OffenseCharacter+" by ";
		output += GetPotencyValue(effect,offense,defense);
		// BaseValue is how long the Offense reduction lasts, with a plural unless it is exactly 1.
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Shroud(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to make ";
		}
		else
		{
			output += "Makes ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		// BaseValue is how long the targets stay untargetable, with a plural unless it is exactly
		// 1.
		output += " untargetable for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Shunt(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to reduce incoming damage from area attacks by ";
		}
		else
		{
			output += "Reduces incoming damage from area attacks by ";
		}
		
		// As in EffectDescription_Immunity, Multiplier is the share of damage that still lands, so
		// Multiplier 0.6 shows "40%".
		output += GetRoundedString(1.0f-effect.Multiplier)+"%";
		
		return output;
	}
	
	public static string EffectDescription_SilverBullet(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;

		// Same bonus formula as EffectDescription_DragonsBane, using the shared value left by the
		// last Damage, DamageChance or EMP description.
		output += "If target is a Wolf, deals an additional "+Mathf.CeilToInt(potencyValue * effect.Multiplier - potencyValue)+" damage.";
		
		return output;
	}
	
	public static string EffectDescription_Sleep(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to Sleep ";
		}
		else
		{
			output += "Sleeps ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		// Same flooring and " turn." or "rounds" suffix as EffectDescription_EMP: BaseValue 1
		// gives "1 turn.", 3 gives "3 rounds.".
		int amt = Mathf.FloorToInt(effect.BaseValue);
		output += amt.ToString();
		output += (amt==1)?" turn.":" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Slow(this AbilityEffect effect,float offense,float defense)
	{
		if(effect.Chance<1)
		{
			// GetRoundedString already returns a string, so the extra ToString changes nothing.
			// Multiplier is the AP increase, printed as a raw float.
			return GetRoundedString(effect.Chance).ToString()+"% chance to increase the cost of target's next ability by "+effect.Multiplier.ToString()+".";
		}
		
		return "Increases the cost of target's next ability by "+effect.Multiplier.ToString()+" AP.";
	}
	
	public static string EffectDescription_Statue(this AbilityEffect effect,float offense,float defense)
	{
		// The chance is rounded and the duration suffix follows the same BaseValue mapping as
		// EffectDescription_Freeze, with the number itself not printed.
		string output = "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to become a Statue ";
		
		output += " and be immune to damage for ";
		string amount = string.Empty;
		if(effect.BaseValue==1)
		{
			amount = "round.";
		}
		else if(effect.BaseValue==0)
		{
			amount = " the remainder of the current round.";
		}
		else
		{
			amount = "rounds.";
		}
		
		output+=amount;
		
		return output;
	}
	
	public static string EffectDescription_Stun(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to stun ";
		}
		else
		{
			output += "Stuns ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " for ";
		// Same flooring and suffix as EffectDescription_Sleep and EffectDescription_EMP.
		int amt = Mathf.FloorToInt(effect.BaseValue);
		output += amt.ToString();
		output += (amt==1)?" turn.":" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Stealth(this AbilityEffect effect,float offense,float defense)
	{
		// Fixed text. No field of the effect is read.
		return "Begins battle with Stealth, making self hidden and untargetable until taking damage or using an ability.";
	}
	
	public static string EffectDescription_Sunbeam(this AbilityEffect effect,float offense,float defense)
	{
		// Same bonus formula as EffectDescription_DragonsBane: stored damage 30 with Multiplier 2
		// gives ceil(60 − 30) = "30".
		return "Deals "+Mathf.CeilToInt(potencyValue * effect.Multiplier - potencyValue)+" damage to Orcs and Goblins.";
	}
	
	public static string EffectDescription_Thorns(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		output += "Adds a shield to ";
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " that reflects ";
		// Multiplier is the share reflected, shown as a whole percentage: 0.25 gives "25%".
		output += GetRoundedString(effect.Multiplier)+"% of damage back to the attacker.";
		
		return output;
	}
	
	public static string EffectDescription_TimeWarp(this AbilityEffect effect,float offense,float defense)
	{
		string output = "Each ability has a ";
		// Only Chance is read, through GetRoundedString.
		output += GetRoundedString(effect.Chance)+"% chance to be able to be used again per round.";
		
		return output;
	}

	public static string EffectDescription_Toxic(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to Poison enemy for ";
		}
		else
		{
			output += "Poisons enemy for ";
		}
		
		// The Poison damage dealt back after being attacked is the GetPotencyValue number.
		output += GetPotencyValue(effect,offense,defense);
		output += " damage after being attacked.";
		
		return output;
	}
	
	public static string EffectDescription_Transmogrify(this AbilityEffect effect,float offense,float defense)
	{

		// Always phrased as a chance, so Chance 1 reads "100% chance".
		string output = "Each attack has a "+(effect.Chance * 100).ToString()+"% chance to turn target into a ";
		
		output += "Chicken";

		// BaseValue is how long the transformation lasts, with a plural unless it is exactly 1.
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}
	
	public static string EffectDescription_Turtle(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		// The chance is always phrased as a percentage. The shield size comes from GetPotencyValue
		// for the chosen targets.
		output += "After taking damage, "+GetRoundedString(effect.Chance)+"% chance to spawn a protective shield on ";

		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " that absorbs ";
		output += GetPotencyValue(effect,offense,defense);
		output += " damage before it is destroyed.";
		
		return output;
	}
	
	public static string EffectDescription_Unstoppable(this AbilityEffect effect,float offense,float defense)
	{
		// The unconditional wording lists the same four effects as the chance wording, written as
		// nouns.
		if(effect.Chance<1)
		{
			return (effect.Chance * 100).ToString()+"% chance to resist the effects of stun, transform, freeze, and sleep abilities.";
		}
		
		return "Immune to stuns, transforms, freezes, and sleeps.";
	}
	
	public static string EffectDescription_Weaken(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to reduce "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		else
		{
			output += "Reduces "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		
		// The target phrase comes before " by ", e.g. "Reduces {OffenseCharacter} for the next
		// ability used by target enemy by 6.".
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense)+".";
		
		return output;
	}

	public static string EffectDescription_WeakenDmg(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;

		if(effect.Chance<1)
		{
			output += (effect.Chance * 100).ToString()+"% chance to reduce "+Constants.OffenseCharacter+" for the next ability used by ";
		}
		else
		{
			output += "Reduces "+Constants.OffenseCharacter+" for the next ability used by ";
		}

		// Produces exactly the same text as EffectDescription_Weaken for the same effect and
		// stats.
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense)+".";

		return output;
	}
	
	public static string EffectDescription_Wounded(this AbilityEffect effect,float offense,float defense)
	{
		string output = string.Empty;
		
		if(effect.Chance<1)
		{
			// Same concatenation as the Poison chance prefix, followed by the target phrase, the
			// GetPotencyValue reduction and a BaseValue duration.
			output += (effect.Chance * 100)+"% chance to reduce healing on ";
		}
		else
		{
			output += "Reduces healing on ";
		}
		
		output += GetTargetingExtension(effect,effect.TargetingMethod);
		output += " by ";
		output += GetPotencyValue(effect,offense,defense);
		output += " for "+effect.BaseValue.ToString()+" round"+((effect.BaseValue == 1)?string.Empty:"s")+".";
		
		return output;
	}

	/// <summary>
	/// An extension method on float that turns a fraction into a whole-number percentage string,
	/// rounding up. Subtracting 0.001 before the ceiling absorbs float error above whole values:
	/// 0.3f × 100 is about 30.000001, which becomes 29.999 and shows "30" instead of "31". Real
	/// fractions still round up, so 0.251 gives 25.099 and shows "26", and 0 gives ceil(−0.001) =
	/// "0".
	/// </summary>
	public static string GetRoundedString(this float val)
	{
		return Mathf.CeilToInt(val * 100 - 0.001f).ToString();
	}
}
