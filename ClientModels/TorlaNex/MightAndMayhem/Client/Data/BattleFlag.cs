/*
 * Describes one battle flag as a protobuf-net message: its id, a BattleFlagAbilities value with a
 * potency number, level and trophy requirements, a purchase price and currency, a version, icon
 * and atlas ids, a shop flag, an event id and text ids. As in BattleBoost, every member is a
 * field-backed get/set with no validation. Each property's identity on the wire is its ProtoMember
 * tag, not its name.
 */
using System;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class BattleFlag
    {
        int _battleFlagID;
         [ProtoMember(1)]
        public int BattleFlagID
        {
            get { return _battleFlagID; }
            set { _battleFlagID = value; }
        }
        BattleFlagAbilities _flagAbilityID;
         /// <summary>
         /// Holds an enum value, not a plain int, so renumbering BattleFlagAbilities changes what
         /// already stored values mean.
         /// </summary>
         [ProtoMember(2)]
        public BattleFlagAbilities FlagAbilityID
        {
            get { return _flagAbilityID; }
            set { _flagAbilityID = value; }
        }
        int _potency;
         [ProtoMember(3)]
        public int Potency
        {
            get { return _potency; }
            set { _potency = value; }
        }
        int _levelReq;
         [ProtoMember(4)]
        public int LevelRequirement
        {
            get { return _levelReq; }
            set { _levelReq = value; }
        }
        int _trophyReq;
         [ProtoMember(5)]
        public int TrophyRequirement
        {
            get { return _trophyReq; }
            set { _trophyReq = value; }
        }
        int cost;
         [ProtoMember(6)]
        public int PurchaseCost
        {
            get { return cost; }
            set { cost = value; }
        }
        CurrencyTypes _currencyType;
         [ProtoMember(7)]
        public CurrencyTypes CurrencyTypeID
        {
            get { return _currencyType; }
            set { _currencyType = value; }
        }
       

        int version;
        /// <summary>
        /// Tags jump from 7 to 10; a new member must take a tag not already used in this class.
        /// Nothing in this class compares or increments Version.
        /// </summary>
        [ProtoMember(10)]
        public int Version
        {
            get { return version; }
            set { version = value; }
        }
        
        int iconId;
        /// <summary>
        /// IconID and IconAtlasID are separate ints, and this class does not check that they belong
        /// together.
        /// </summary>
        [ProtoMember(11)]
        public int IconID
        {
            get { return iconId; }
            set { iconId = value; }
        }

        int iconAtlasId;
        [ProtoMember(12)]
        public int IconAtlasID
        {
            get { return iconAtlasId; }
            set { iconAtlasId = value; }
        }

        bool availableInShop;
        /// <summary>
        /// Reads back as false when field 13 is absent from the message.
        /// </summary>
        [ProtoMember(13)]
        public bool AvailableInShop
        {
            get { return availableInShop; }
            set { availableInShop = value; }
        }

        int eventId;
        [ProtoMember(14)]
        public int EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }

        int nameId;
        [ProtoMember(15)]
        public int NameId
        {
            get { return nameId; }
            set { nameId = value; }
        }

        int descriptionId;
        [ProtoMember(16)]
        public int DescriptionId
        {
            get { return descriptionId; }
            set { descriptionId = value; }
        }

    }
}
