/*
 * Carries one status effect in a battle as a protobuf-net contract, linking its source and target
 * by Guid, and Duplicate gives an independent copy of it.
 */
using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    [ProtoContract]
    public class BattleStatusEffectModel
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public EffectTypes Type { get; set; }

        [ProtoMember(3)]
        public Guid Source { get; set; }

        [ProtoMember(4)]
        public Guid Target { get; set; }

        [ProtoMember(5)]
        public int SourceAbility { get; set; }

        [ProtoMember(6)]
        public int Stacks { get; set; }

        /// <summary>
        /// Tags jump from 6 to 8 here and later skip 9 and 12; the number, not the declaration
        /// order, identifies a field when serialized, so existing numbers must stay as they are.
        /// </summary>
        [ProtoMember(8)]
        public float Potency { get; set; }

        [ProtoMember(10)]
        public bool HasActivated { get; set; }

        [ProtoMember(11)]
        public int SourceAccount { get; set; }

        [ProtoMember(13)]
        public string FXOverride { get; set; }

        [ProtoMember(14)]
        public string IconOverride { get; set; }

        [ProtoMember(15)]
        public bool IsDispellable { get; set; }

        [ProtoMember(16)]
        public bool IsNegative { get; set; }

        [ProtoMember(17)]
        public bool IsVisible { get; set; }

        [ProtoMember(18)]
        public int NameId { get; set; }

        /// <summary>
        /// Copies all fifteen properties one by one and keeps the same Id; each is a value type or
        /// an immutable string, so changing the copy never affects this instance. A property added
        /// to the class must also be copied here, or the clone gets its default value.
        /// </summary>
        public BattleStatusEffectModel Duplicate()
        {
            BattleStatusEffectModel clone = new BattleStatusEffectModel();
            clone.Id = this.Id;
            clone.Type = this.Type;
            clone.Source = this.Source;
            clone.Target = this.Target;
            clone.SourceAbility = this.SourceAbility;
            clone.Stacks = this.Stacks;
            clone.Potency = this.Potency;
            clone.HasActivated = this.HasActivated;
            clone.SourceAccount = this.SourceAccount;
            clone.NameId = this.NameId;
            clone.FXOverride = this.FXOverride;
            clone.IconOverride = this.IconOverride;
            clone.IsDispellable = this.IsDispellable;
            clone.IsNegative = this.IsNegative;
            clone.IsVisible = this.IsVisible;
            return clone;
        }
    }
}
