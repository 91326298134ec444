/*
 * Describes an ability and keeps its effects in two forms: Effects holds only effect ids and is
 * serialized, while EffectList holds the full effect objects and is skipped. AddEffects fills both
 * lists together. GetEffectMultiplier reads only EffectList, so after deserialization it returns
 * 1.0 for every id until EffectList is filled again.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;
using System.Collections.Generic;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class Ability
    {
        [ProtoIgnore]
        public int Version;
        [ProtoMember(1)]
        public int ID { get; set; }
        [ProtoMember(2)]
        public AbilityTypes AbilityType { get; set; }
        [ProtoMember(3)]
        public List<int> Effects { get; set; }
        [ProtoMember(4)]
        public int APCost { get; set; }
        [ProtoMember(7)]
        public int IconID { get; set; }
        [ProtoMember(8)]
        public int IconAtlasID { get; set; }
        [ProtoMember(10)]
        public int NameId { get; set; }
        [ProtoMember(11)]
        public int DescriptionId { get; set; }
        [ProtoIgnore]
        public List<AbilityEffect> EffectList;

        public Ability()
        {
            AbilityType = AbilityTypes.Active;
            Effects = new List<int>();
            EffectList = new List<AbilityEffect>();
        }
        /// <summary>
        /// Throws if effects is null; duplicate effects are appended again to both lists.
        /// </summary>
        public void AddEffects(List<AbilityEffect> effects)
        {
            foreach(AbilityEffect effect in effects)
            {
                EffectList.Add(effect);
                Effects.Add(effect.EffectID);
            }
        }
        /// <summary>
        /// Linear scan that uses the first matching entry; with effects 5 and 7 loaded, asking for
        /// 9 yields 1.0.
        /// </summary>
        public double GetEffectMultiplier(int effect)
        {
            AbilityEffect found = null;
            foreach (var effectID in EffectList)
            {
                if (effectID.EffectID == effect)
                {
                    found = effectID;
                    break;
                }
            }
            if (found != null)
            {
                return found.Multiplier;
            }
            else
            {
                return 1.0;
            }
        }
    }
}
