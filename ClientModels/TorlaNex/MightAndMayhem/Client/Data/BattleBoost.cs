/*
 * Describes one battle boost as a protobuf-net message: its id, an ability id, an AP cost, level
 * and trophy requirements, a purchase price and currency, a display name and text ids, an event id
 * and two availability flags. Every property is a field-backed get/set with no checks, so values
 * arrive exactly as deserialized or assigned. Any ranges or meaning are left to the code that
 * reads them.
 */
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class BattleBoost
    {
        int _id;
        /// <summary>
        /// Field tags, not property names, identify each value on the wire: renaming a property
        /// keeps stored data readable, while renumbering a tag breaks data written under the old
        /// number.
        /// </summary>
        [ProtoMember(1)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }


        int _abilityID;
        [ProtoMember(2)]
        public int AbilityID
        {
            get { return _abilityID; }
            set { _abilityID = value; }
        }

        int _apCost;
        [ProtoMember(3)]
        public int APCost
        {
            get { return _apCost; }
            set { _apCost = value; }
        }

        int statLevelReq;
        [ProtoMember(4)]
        public int LevelRequirement
        {
            get { return statLevelReq; }
            set { statLevelReq = value; }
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
        /// <summary>
        /// Holds a CurrencyTypes enum value that goes with PurchaseCost; the two are set
        /// independently, so nothing here keeps them consistent.
        /// </summary>
        [ProtoMember(7)]
        public CurrencyTypes PurchaseCurrencyType
        {
            get { return _currencyType; }
            set { _currencyType = value; }
        }
        string _name;
        [ProtoMember(8)]
        public string Name
        {
            get { return _name; }
            set { _name = value;}
        }


        int eventId;
        /// <summary>
        /// Tags jump from 8 to 10; only the numbers matter to the wire format, and a new member
        /// must take a tag not already used in this class.
        /// </summary>
        [ProtoMember(10)]
        public int EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }

        bool availableInChests;
        /// <summary>
        /// Reads back as false when field 11 is absent, and IsAvailableInDraft does the same with
        /// field 12.
        /// </summary>
        [ProtoMember(11)]
        public bool IsAvailableInChests
        {
            get { return availableInChests; }
            set { availableInChests = value; }
        }

        bool availableInDraft;
        [ProtoMember(12)]
        public bool IsAvailableInDraft
        {
            get { return availableInDraft; }
            set { availableInDraft = value; }
        }

        int nameId;
        [ProtoMember(13)]
        public int NameId
        {
            get { return nameId; }
            set { nameId = value; }
        }

        int descriptionId;
        [ProtoMember(14)]
        public int DescriptionId
        {
            get { return descriptionId; }
            set { descriptionId = value; }
        }


    }
}
