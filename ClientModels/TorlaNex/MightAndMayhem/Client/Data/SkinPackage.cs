/*
 * Carries a skin package's shop listing: identifiers, level and trophy requirements, a price
 * paired with its currency, display text, a version, icon references and a shop-availability flag.
 * Every property is a protobuf member with its own tag from 1 to 11 and does nothing beyond
 * storing into its backing field, so the class serializes as a flat record.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class SkinPackage
    {
        #region Fields

        private int skinPackageID;
        private int levelRequirement;
        private int trophyRequirement;
        private int purchaseCost;
        private CurrencyTypes currencyTypeID;
        private string name;
        private string description;
        private int version;
        private int iconID;
        private int iconAtlasID;
        private bool availableInShop;

        #endregion

        #region Properties

        /// <summary>
        /// Tags 1 through 11 define the wire format, so renumbering or reusing one stops data
        /// written under the old tags from reading back into the same properties.
        /// </summary>
        [ProtoMember(1)]
        public int SkinPackageID
        {
            get { return skinPackageID; }
            set { skinPackageID = value; }
        }

        [ProtoMember(2)]
        public int LevelRequirement
        {
            get { return levelRequirement; }
            set { levelRequirement = value; }
        }

        [ProtoMember(3)]
        public int TrophyRequirement
        {
            get { return trophyRequirement; }
            set { trophyRequirement = value; }
        }

        [ProtoMember(4)]
        public int PurchaseCost
        {
            get { return purchaseCost; }
            set { purchaseCost = value; }
        }

        /// <summary>
        /// Paired with PurchaseCost to give a price; the enum travels under tag 5 as its underlying
        /// integer value.
        /// </summary>
        [ProtoMember(5)]
        public CurrencyTypes CurrencyTypeID
        {
            get { return currencyTypeID; }
            set { currencyTypeID = value; }
        }

        /// <summary>
        /// No constructor sets the string fields, so Name and Description stay null unless assigned
        /// or deserialized.
        /// </summary>
        [ProtoMember(6)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [ProtoMember(7)]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [ProtoMember(8)]
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        [ProtoMember(9)]
        public int IconID
        {
            get { return iconID; }
            set { iconID = value; }
        }

        [ProtoMember(10)]
        public int IconAtlasID
        {
            get { return iconAtlasID; }
            set { iconAtlasID = value; }
        }

        [ProtoMember(11)]
        public bool AvailableInShop
        {
            get { return availableInShop; }
            set { availableInShop = value; }
        }

        #endregion
    }
}
