/*
 * Turns a battle status effect node into tooltip text. The type of the node's first effect picks a
 * localized string, and values from that effect or from node totals fill the string's arguments.
 * Many cases multiply a potency by 100 to show a percentage, some flooring the result and some
 * not. Several effect types share one string and differ only in their arguments. A null or empty
 * effect list gives an empty string, and a type with no case gets a generic string.
 */
using System;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class TooltipData
{
    /// <summary>
    /// Only effects[0] is read directly; every other value comes from the node's GetStacks and
    /// GetTotalPotency.
    /// </summary>
    public static string GetStatusEffectDescription(BattleStatusEffectNode effectData)
    {
        // The null check runs before Count, so a node without a list returns empty text instead of
        // throwing.
        if (effectData.effects == null || effectData.effects.Count == 0)
        {
            return string.Empty;
        }

        StatusEffect effect = effectData.effects[0];
        // Some cases read effect.Potency and effect.Stacks, while others read effect.Data.Potency
        // and effect.Data.Stacks; keep the same source when editing a case, since both exist on
        // the effect.
        switch (effect.Data.Type)
        {
            case EffectTypes.Decimate:
                return Localization.GetString(4981, effectData.GetTotalPotency());
            case EffectTypes.DeathParadigm:
                // Not floored, so a potency of 0.125 is passed as the float 12.5 rather than an
                // integer.
                return Localization.GetString(4983,  effect.Data.Potency * 100);
            case EffectTypes.SpiritualTransfer:
                return Localization.GetString(4985,  effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.ToxicNature:
                // Stacks above zero select the string that takes the count; zero or fewer select a
                // string with no arguments.
                return effectData.GetStacks() > 0 ? Localization.GetString(4986, effectData.GetStacks()) : Localization.GetString(4990);
            case EffectTypes.RapidRegeneration:
                // FloorToInt rounds down, so a potency of 0.157 gives 15.7 and is shown as 15.
                return Localization.GetString(5048, Mathf.FloorToInt(effect.Data.Potency * 100));
            case EffectTypes.HeightenedSenses:
                // This case passes true to GetTotalPotency; DarkAura, ConstrictedPower and
                // LimitedRevive reuse string 4991 with the same argument.
                return Localization.GetString(4991, effectData.GetTotalPotency(true));
            case EffectTypes.BrutalSurge:
                return Localization.GetString(5028);
            case EffectTypes.Weaken:
                return Localization.GetString(4992, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.Whirlwind:
                return Localization.GetString(4993);
            case EffectTypes.DragonScales:
                return Localization.GetString(5037);
            case EffectTypes.VitalBurst:
                // Shares string 4993 with Whirlwind.
                return Localization.GetString(4993);
            case EffectTypes.DarkAura:
                return Localization.GetString(4991, effectData.GetTotalPotency(true));
            case EffectTypes.CrushingForce:
                return Localization.GetString(4994);
            case EffectTypes.ExposeWeakness:
                // StampedeRumble uses the same pair of strings with the same stack test.
                return effectData.GetStacks() > 0 ? Localization.GetString(4995, effectData.GetStacks()) : Localization.GetString(4996);
            case EffectTypes.HealthRestorePerTurn:
                return Localization.GetString(5043, Mathf.FloorToInt(effect.Data.Potency));
            case EffectTypes.Expose:
                return Localization.GetString(4997, effectData.GetStacks());
            case EffectTypes.StampedeRumble:
                return effectData.GetStacks() > 0 ? Localization.GetString(4995, effectData.GetStacks()) : Localization.GetString(4996);
            case EffectTypes.Encumber:
                return Localization.GetString(4999, effectData.GetStacks());
            case EffectTypes.ConstrictedPower:
                return Localization.GetString(4991, effectData.GetTotalPotency(true));
            case EffectTypes.IceAge:
                // The first argument is one minus stacks times potency, as a percentage; the
                // second is the per-stack percentage. With 2 stacks at 0.25: (1 − 0.5) × 100 = 50,
                // and 25.
                return Localization.GetString(5051, Mathf.FloorToInt((1 - (effect.Stacks * effect.Potency)) * 100), Mathf.FloorToInt(effect.Potency * 100));
            case EffectTypes.Stance:
                // Stance, Vulnerability and Taunt all pass the unfloored potency percentage and
                // the stack count to string 5000.
                return Localization.GetString(5000, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.Vulnerability:
                return Localization.GetString(5000, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.DeadlyPoison:
                return Localization.GetString(5001, effectData.GetStacks());
            case EffectTypes.Resistance:
                return Localization.GetString(5002);
            case EffectTypes.ClawLord:
                return Localization.GetString(5034);
            case EffectTypes.DefenselessRage:
                return Localization.GetString(5003, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.TreantFortress:
                return Localization.GetString(5042);
            case EffectTypes.DefenseReductionPerTurn:
                return Localization.GetString(5029, effectData.GetStacks());
            case EffectTypes.Agility:
                return Localization.GetString(5026, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.Weakness:
                return Localization.GetString(5004, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.VengefulFury:
                return Localization.GetString(5039, Mathf.FloorToInt(effect.Potency * 100));
            case EffectTypes.DefensiveStance:
                return Localization.GetString(5030, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.Enrage:
                // The first argument is the floored potency percentage. The second divides potency
                // by stacks and rounds with Convert.ToInt32: potency 0.5 with 2 stacks gives 50
                // and 25.
                return Localization.GetString(5033, Mathf.FloorToInt(effect.Data.Potency * 100), Convert.ToInt32((effect.Data.Potency / effect.Stacks) * 100));
            case EffectTypes.LimitBreak:
                return Localization.GetString(5036);
            case EffectTypes.AntiHealerFrenzy:
                // The floored percentage is turned into a string before formatting, as in Coward,
                // ElementalResist, IncreasedBlight, Monopolize and Link.
                return Localization.GetString(5007, Mathf.FloorToInt(effect.Data.Potency * 100).ToString());
            case EffectTypes.LimitedRevive:
                return Localization.GetString(4991, effectData.GetTotalPotency(true));
            case EffectTypes.Charm:
                return Localization.GetString(4981, Mathf.FloorToInt(effect.Data.Potency));
            case EffectTypes.Insane:
                return Localization.GetString(5008);
            case EffectTypes.Fatigue:
                return Localization.GetString(5009, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.DeadlyVenom:
                return Localization.GetString(5009, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.ArcaneBarrier:
                // Exactly one stack selects 5040; any other count, zero included, selects 5041.
                return effect.Stacks == 1 ? Localization.GetString(5040) : Localization.GetString(5041);
            case EffectTypes.Reinforce:
                return Localization.GetString(5011, effectData.GetTotalPotency(true));
            case EffectTypes.MagicalWeapons:
                return Localization.GetString(5012, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.HolyLight:
                // Stacks and potency are multiplied before scaling: 2 stacks at 0.25 give 50.
                return Localization.GetString(5049, Mathf.FloorToInt(effect.Stacks * effect.Potency * 100));
            case EffectTypes.FocusTarget:
                // FocusTarget names the source character, while ChangelingForm names the target
                // character.
                return Localization.GetString(5013, effect.SourceCharacter.CachedCharacter.GetName(), effectData.GetStacks());
            case EffectTypes.FacelessGuardian:
                // Passes the unlocalized CharacterRaces member name whose value equals
                // Data.Stacks; Enum.GetName returns null when no member has that value.
                return Localization.GetString(5035, Enum.GetName(typeof(CharacterRaces), effect.Data.Stacks), Mathf.FloorToInt(effect.Data.Potency * 100));
            case EffectTypes.Martyr:
                // The target's health times Data.Potency is rounded by Convert.ToInt32: health 200
                // at 0.25 gives "50".
                return Localization.GetString(5014, Convert.ToInt32(effect.TargetCharacter.CachedCharacter.Health * effect.Data.Potency).ToString(), effectData.GetStacks());
            case EffectTypes.MagicGlove:
                return Localization.GetString(5031);
            case EffectTypes.ScorpianResonance:
                return Localization.GetString(5032, effect.Potency * 100);
            case EffectTypes.Taunt:
                return Localization.GetString(5000, effect.Potency * 100, effectData.GetStacks());
            case EffectTypes.Holy:
                // Holy, ProtectiveGroove and ExclusiveAttention pass the total (potency × stacks)
                // and per-stack percentages; the latter two add a LogCharacters role as a third
                // argument.
                return Localization.GetString(5044, Mathf.FloorToInt(effect.Data.Potency * effect.Stacks * 100), Mathf.FloorToInt(effect.Data.Potency * 100));
            case EffectTypes.ProtectiveGroove:
                return Localization.GetString(5045, Mathf.FloorToInt(effect.Data.Potency * effect.Stacks * 100), Mathf.FloorToInt(effect.Data.Potency * 100), LogCharacters.Role_Healer);
            case EffectTypes.ExclusiveAttention:
                return Localization.GetString(5046, Mathf.FloorToInt(effect.Data.Potency * effect.Stacks * 100), Mathf.FloorToInt(effect.Data.Potency * 100), LogCharacters.Role_Tank);
            case EffectTypes.ApexOfGlory:
                return Localization.GetString(5015, effectData.GetStacks());
            case EffectTypes.Invigorate:
                return Localization.GetString(5016, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.BattleReady:
                return Localization.GetString(5017, effectData.GetStacks());
            case EffectTypes.DrainEssence:
                return Localization.GetString(5018, effectData.GetStacks());
            case EffectTypes.Ignite:
                return Localization.GetString(5019);
            case EffectTypes.Plunder:
                return Localization.GetString(5047);
            case EffectTypes.Gleaming:
                return Localization.GetString(5021);
            case EffectTypes.Wither:
                return Localization.GetString(5020);
            case EffectTypes.Dispell:
                return Localization.GetString(4999, effectData.GetStacks());
            case EffectTypes.Coward:
                return Localization.GetString(5022, Mathf.FloorToInt(effect.Data.Potency * 100).ToString(), effectData.GetStacks());
            case EffectTypes.ChangelingForm:
                return Localization.GetString(5027, effect.TargetCharacter.CachedCharacter.GetName(), effectData.GetStacks());
            case EffectTypes.CriticalDamage:
                return Localization.GetString(5023, effectData.GetStacks());
            case EffectTypes.Reduce:
                return Localization.GetString(4998, effectData.GetStacks());
            case EffectTypes.Poison:
                return Localization.GetString(5010, effectData.GetStacks());
            case EffectTypes.Evade:
                // Below 100 stacks, string 5005 shows the count; at 100 or more, string 5006 is
                // used with no arguments.
                return effectData.GetStacks() < 100 ? Localization.GetString(5005, effectData.GetStacks()) : Localization.GetString(5006);
            case EffectTypes.Hinder:
                return Localization.GetString(5024, effectData.GetStacks());
            case EffectTypes.ElementalResist:
                // The percentage uses Data.Stacks, but the second argument is the node's
                // GetStacks, so the two counts can differ.
                return Localization.GetString(5038, Mathf.FloorToInt(effect.Data.Potency * effect.Data.Stacks * 100).ToString(), effectData.GetStacks());
            case EffectTypes.Corrosion:
                return Localization.GetString(5025, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.PiercingStrike:
                return Localization.GetString(5025, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.Doom:
                return Localization.GetString(5226, effectData.GetTotalPotency());
            case EffectTypes.Incubate:
                return Localization.GetString(5227, effectData.GetTotalPotency(), effectData.GetStacks());
            case EffectTypes.IncreasedBlight:
                return Localization.GetString(5228, Mathf.FloorToInt(effect.Data.Potency * 100).ToString(), effectData.GetStacks());
            case EffectTypes.Monopolize:
                return Localization.GetString(5229, Mathf.FloorToInt(effect.Data.Potency * effect.Data.Stacks* 100).ToString());
            case EffectTypes.Link:
                return Localization.GetString(5231, Mathf.FloorToInt(effect.Data.Potency * 100).ToString(), effectData.GetStacks());

            // Any EffectTypes value without a case falls back to string 5052, so a new type shows
            // this text until it gets its own case.
            default:
                return Localization.GetString(5052);
        }
    }
}
