using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// One character in a battle: what it is, its stats and its state in the fight. Health is the
    /// maximum; HealthMod holds the damage (negative) or healing taken so far.
    /// </summary>
    [ProtoContract]
    public class BattleCharacterModel
    {
        [ProtoMember(1)]
        public Guid BattleCharacterGuid { get; set; }

        /// <summary>
        /// Index of the character in the battle; -1 until the battle assigns one.
        /// </summary>
        [ProtoMember(2)]
        public int BattleCharacterID { get; set; }

        [ProtoMember(3)]
        public int CharacterID { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        [ProtoMember(5)]
        public int Evolution { get; set; }

        [ProtoMember(6)]
        public int ActiveSkinPackage { get; set; }

        [ProtoMember(7)]
        public List<int> EquippedItems { get; set; }

        [ProtoMember(8)]
        public int Health { get; set; }

        [ProtoMember(9)]
        public int HealthMod { get; set; }

        [ProtoMember(10)]
        public float Power { get; set; }

        [ProtoMember(11)]
        public float Offense { get; set; }

        [ProtoMember(12)]
        public float Defense { get; set; }

        [ProtoMember(13)]
        public List<BattleStatusEffectModel> StatusEffects { get; set; }

        [ProtoMember(14)]
        public bool IsActive { get; set; }

        /// <summary>
        /// True for a character whose health carries over between battles.
        /// </summary>
        [ProtoMember(15)]
        public bool IsPersisted { get; set; }

        [ProtoMember(16)]
        public int DamageDealtThisBattle { get; set; }

        /// <summary>
        /// Power added by effects on top of Power.
        /// </summary>
        [ProtoMember(17)]
        public int PowerMod { get; set; }

        /// <summary>
        /// Factor on the base stats from the character's evolution bonus (0.25 for 25%).
        /// </summary>
        [ProtoMember(18)]
        public float BaseStatMultiplier { get; set; }

        /// <summary>
        /// True once the character has been knocked out in this battle (a horde counts these).
        /// </summary>
        [ProtoMember(19)]
        public bool DefeatedThisBattle { get; set; }

        public BattleCharacterModel()
        {
            EquippedItems = new List<int>();
            StatusEffects = new List<BattleStatusEffectModel>();
        }

        [ProtoIgnore]
        public int CurrentHealth
        {
            get { return Health + HealthMod; }
        }

        /// <summary>
        /// Current over maximum health; 0 for a character with no health.
        /// </summary>
        [ProtoIgnore]
        public float CurrentHealthRatio
        {
            get { return Health > 0 ? (float)CurrentHealth / Health : 0f; }
        }

        [ProtoIgnore]
        public int CurrentPower
        {
            get { return (int)Power + PowerMod; }
        }

        /// <summary>
        /// How much the character can still take: its current health.
        /// </summary>
        [ProtoIgnore]
        public float VitalityScore
        {
            get { return CurrentHealth; }
        }

        /// <summary>
        /// How much harm the character can do, as CharacterManager rates it: offense * 10 minus
        /// defense.
        /// </summary>
        [ProtoIgnore]
        public float DangerScore
        {
            get { return Offense * 10f - Defense; }
        }

        [ProtoIgnore]
        public bool IsDead
        {
            get { return CurrentHealth <= 0; }
        }

        /// <summary>
        /// True when an effect of the type with at least minimumStacks stacks is on the character.
        /// </summary>
        public bool HasStatusEffect(EffectTypes type, int minimumStacks = 0)
        {
            if (StatusEffects == null)
                return false;
            foreach (BattleStatusEffectModel effect in StatusEffects)
            {
                if (effect != null && effect.Type == type && effect.Stacks >= minimumStacks)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Number of effects of the type on the character.
        /// </summary>
        public int NumStatusEffect(EffectTypes type)
        {
            int count = 0;
            if (StatusEffects == null)
                return count;
            foreach (BattleStatusEffectModel effect in StatusEffects)
            {
                if (effect != null && effect.Type == type)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Deep copy: the lists and status effects are copied, not shared.
        /// </summary>
        public BattleCharacterModel Duplicate()
        {
            BattleCharacterModel clone = (BattleCharacterModel)this.MemberwiseClone();
            clone.EquippedItems = EquippedItems == null ? null : new List<int>(EquippedItems);
            if (StatusEffects != null)
            {
                clone.StatusEffects = new List<BattleStatusEffectModel>();
                foreach (BattleStatusEffectModel effect in StatusEffects)
                    clone.StatusEffects.Add(effect == null ? null : effect.Duplicate());
            }
            return clone;
        }
    }
}
