/*
 * CharacterData is one owned copy of a character, serialized with protobuf, that tracks level,
 * boost, equipped items, skins and defeat or training state. That state lives in CompletionTime.
 * Kill sets it to DataUtils.MaxValue to mark a defeat, a future time means training, and a past
 * time means deployable; Revive resets it to now. Static methods turn a level into training,
 * revive, loot and boost figures, and instance properties apply them to the current Level. The
 * file also holds the skin definition and the request messages, which name a character by its
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class CharacterData
	{
		public CharacterData () {}
		public CharacterData (int characterId, int level, int evolution = 1)
		{
		    // A new character owns skin package 1 with it active, has no items, and gets a fresh
		    // CharacterGuid that tells it apart from other copies with the same CharacterId.
		    Boost = 0;
            ActiveSkinPackage = 1;
            DateAdded = ServerTime.Now;
            LastModified = ServerTime.Now;
            OwnedSkinPackages = new List<int> { 1 };
            EQuippedItems = new List<ItemData>();
			CharacterId 	= characterId;
            CharacterGuid   = Guid.NewGuid();
			Level 			= level;
			Evolution 		= evolution;
		}

        /// <summary>
        /// Copying/Cloning Constructor
        /// </summary>
        /// <param name="clone"></param>
        public CharacterData(CharacterData clone)
        {
            // Value fields and strings are copied as they are, while each DateTime is rebuilt from
            // its tick count.
            CharacterId         = clone.CharacterId;
            CustomName          = clone.CustomName;
            Evolution           = clone.Evolution;
            Boost               = clone.Boost;
            DefeatTime          = clone.DefeatTime;
            DeploymentCount     = clone.DeploymentCount;
            Tint                = clone.Tint;
            CompletionTime      = new DateTime(clone.CompletionTime.Ticks);
            IsBotCharacter      = clone.IsBotCharacter;
            DefeatCount         = clone.DefeatCount;
            TrainedCount        = clone.TrainedCount;
            LoadOrder           = clone.LoadOrder;
            ActiveSkinPackage   = clone.ActiveSkinPackage;
            LastModified        = new DateTime(clone.LastModified.Ticks);
            DateAdded           = new DateTime(clone.DateAdded.Ticks);
            Level               = clone.Level;
            EvolutionBonus      = clone.EvolutionBonus;

            // The copy keeps the source's CharacterGuid, so it stands for the same character
            // rather than a new one.
            CharacterGuid = clone.CharacterGuid;
            EQuippedItems = new List<ItemData>();
            // Each item is copied through ItemData's copy constructor, and null entries are kept
            // so that slot positions match the source.
            if (clone.EQuippedItems != null)
            {
                foreach (ItemData item in clone.EQuippedItems)
                {
                    if (item == null)
                    {
                        EQuippedItems.Add(null);
                        continue;
                    }
                    EQuippedItems.Add(new ItemData(item));
                }
            }

            // The skin ids go into a new list, so adding to one character's list does not change
            // the other's.
            OwnedSkinPackages = new List<int>();
            if (clone.OwnedSkinPackages != null)
            {
                foreach (int skin in clone.OwnedSkinPackages)
                {
                    OwnedSkinPackages.Add(skin);
                }
            }
        }
        
        [ProtoMember(1)]
		public int CharacterId { get; set; }

        [ProtoMember(2)]
		public string CustomName { get; set; }

        [ProtoMember(3)]
        public int Evolution { get; set; }

        [ProtoMember(4)]
		public int Boost { get; set; }

        [ProtoMember(5)]
		public int DefeatTime { get; set; }
		
        [ProtoMember(6)]
		public int DeploymentCount { get; set; }

        [ProtoMember(7)]
		public string Tint { get; set; }

        /// <summary>
        /// DataUtils.MaxValue here marks a defeated character; any other value is the time its
        /// training ends.
        /// </summary>
        [ProtoMember(9)]
		public DateTime CompletionTime { get; set; }

        [ProtoMember(11)]
		public bool IsBotCharacter { get; set; }

        [ProtoMember(12)]
		public int DefeatCount { get; set; }

        [ProtoMember(13)]
		public int TrainedCount { get; set; }

        [ProtoMember(14)]
		public int LoadOrder { get; set; }
        
        /// <summary>
        /// Holds item ids in slot order and is reached through the EquippedItems property.
        /// </summary>
        [ProtoMember(16)]
        public List<int> _equippedItems_Deprecated { get; set; }
		
        [ProtoMember(17)]
        public List<int> OwnedSkinPackages { get; set; }

		[ProtoMember(18)]
		public int ActiveSkinPackage { get; set; }

        [ProtoMember(19)]
		public DateTime LastModified { get; set; }

        [ProtoMember(20)]
		public DateTime DateAdded { get; set; }

        [ProtoMember(21)]
		public int Level { get; set; }

        [ProtoMember(22)]
        public Guid CharacterGuid { get; set; }
        
        /// <summary>
        /// May contain null entries, which every loop in this class skips or keeps as they are.
        /// </summary>
        [ProtoMember(23)]
        public List<ItemData> EQuippedItems { get; set; }
        
        /// <summary>
        /// A whole-number percentage that BaseStatMultiplier scales by 0.01.
        /// </summary>
        [ProtoMember(25)]
        public int EvolutionBonus { get; set; }

        /// <summary>
        /// The game's screens name the id CharacterID; it is the same value as CharacterId.
        /// </summary>
        [ProtoIgnore]
        public int CharacterID
        {
            get { return CharacterId; }
            set { CharacterId = value; }
        }

        /// <summary>
        /// Item ids in slot order (-1 for an empty slot), as the game's screens read and write
        /// them; kept in the list under tag 16.
        /// </summary>
        [ProtoIgnore]
        public List<int> EquippedItems
        {
            get { return _equippedItems_Deprecated; }
            set { _equippedItems_Deprecated = value; }
        }
		
        public void Kill()
        {
            // If any equipped item has ItemId 230, the defeat is not recorded and nothing changes.
            bool anchorEquipped = false;
            if(EQuippedItems != null)
            {
                foreach (ItemData item in EQuippedItems)
                {
                    if (item != null && item.ItemId == 230)
                    {
                        anchorEquipped = true;
                        break;
                    }
                }
            }
            
            if(!anchorEquipped)
            {
                DefeatCount++;
                // MaxValue makes both IsDeployable and IsTraining false and makes
                // FinishTrainingCost charge the full training time.
                CompletionTime = DataUtils.MaxValue;
            }
        }

        public void Deploy()
        {
            DeploymentCount++;
        }

        public void Revive()
        {
            // Setting CompletionTime to now leaves no remaining training time, so the character is
            // deployable at once.
            DefeatCount--;
            CompletionTime = ServerTime.Now;
        }

        [ProtoIgnore]
        public float BaseStatMultiplier
        {
            get
            {
                // For example, an EvolutionBonus of 25 gives 0.25.
                return EvolutionBonus * .01f;
            }
        }

        [ProtoIgnore]
        public int FinishTrainingCost
        {
            get
            {
                // Levels 5 and below finish for free; a defeated character pays for its full
                // TrainingTimeCost, and any other pays for its remaining seconds through the same
                // converter.
                if (Level <= 5)
                {
                    return 0;
                }
                
                if (CompletionTime == DataUtils.MaxValue)
                {
                    return DataUtils.ConvertTimeToGems(TrainingTimeCost);
                }
                return DataUtils.ConvertTimeToGems(Math.Max(0, (int)(CompletionTime - ServerTime.Now).TotalSeconds));
            }
        }
        
        [ProtoIgnore]
        public int TrainingTimeRemaining
        {
            // Clamped at 0 once the completion time has passed, so the value is never negative.
            get { return Math.Max(0, (int)(CompletionTime - ServerTime.Now).TotalSeconds); }
        }
        
        [ProtoIgnore]
        public int TrainingTimeCost
        {
            get { return GetTrainingTimeCost(Level); }
        }
        
        [ProtoIgnore]
        public int TrainingCurrencyCost
        {
            get { return GetTrainingCurrencyCost(Level); }
        }
        
        [ProtoIgnore]
        public int BoostToNextLevel
        {
            get
            {
                // The level's total boost requirement minus the boost already applied.
                return GetBoostRequirementForLevel(Level) - Boost;
            }
        }
        
        [ProtoIgnore]
        public bool IsDeployable
        {
            get
            {
                // A defeated character is not deployable until Revive sets a real completion time.
                if (CompletionTime == DataUtils.MaxValue)
                {
                    return false;
                }
                
                return TrainingTimeRemaining <= 0;
            }
        }
        
        [ProtoIgnore]
        public bool IsTraining
        {
            get
            {
                if (CompletionTime == DataUtils.MaxValue)
                {
                    return false;
                }

                return TrainingTimeRemaining > 0;
            }
        }

		/// <summary>
		/// An empty Guid is rejected first, so it never matches an item whose ItemGuid is empty.
		/// </summary>
		public bool HasItemEquipped (Guid itemGuid)
		{
            if (itemGuid == Guid.Empty)
                return false;
            
			if (EQuippedItems == null)
				return false;
			
			foreach (ItemData item in EQuippedItems)
			{
                if (item == null)
                    continue;
                
				if (item.ItemGuid == itemGuid)
					return true;
			}
			return false;
		}

		public ItemData GetEquippedItemByGuid (Guid itemGuid)
		{
			// Unlike HasItemEquipped, this does not reject an empty Guid; it returns the first
			// non-null item whose ItemGuid matches.
			if (EQuippedItems == null)
				return null;

			foreach (ItemData item in EQuippedItems)
			{
                if (item == null)
                    continue;
                
				if (item.ItemGuid == itemGuid)
					return item;
			}
			
			return null;
		}
		
		public static int GetLootValue(int level)
		{
		    // Grows by 5 per level and stops at 2500 from level 500 on.
		    return Math.Min(level * 5, 2500);
		}

        public static int GetTrainingCurrencyCost(int level)
        {
            // Every 10 levels past 10 adds another 5 per level; for level 25 this gives 125+75+25
            // = 225, capped at 2500.
            if (level <= 5)
            {
                return 0;
            }
            
            return Math.Min((level * 5) + (Math.Max(0, level - 10) * 5) + (Math.Max(0, level - 20) * 5) +
                   (Math.Max(0, level - 30) * 5) + (Math.Max(0, level - 40) * 5) + (Math.Max(0, level - 50) * 5),2500);
        }

        public static int GetTrainingTimeCost(int level)
        {
            // Flat 20 up to level 5, then 10 more per level; for example, level 8 gives 3*10+20 =
            // 50.
            return Math.Max(0, (level - 5) * 10) + 20;
        }

        public static int GetReviveCost(int level)
        {
            // Free up to level 5 and 1 up to level 10; after that, level 12 converts its training
            // time of 7*10+20 = 90 into gems.
            if (level <= 5)
            {
                return 0;
            }
            
            if (level <= 10)
            {
                return 1;
            }

            return DataUtils.ConvertTimeToGems(GetTrainingTimeCost(level));
        }

        public static int GetBoostRequirementForLevel(int level)
        {
            // Each band of 10 levels adds a steeper per-level term on top of the earlier ones;
            // level 12 needs 60+2*20+15 = 115, and level 21 needs 105+220+150+15 = 490.
            return (level * 5) +
                    (Math.Max(0, level - 10) * 20) +
                    (Math.Max(0, level - 20) * 150) +
                    (Math.Max(0, level - 30) * 300) +
                    (Math.Max(0, level - 40) * 500) +
                    (Math.Max(0, level - 50) * 800) +
                    (Math.Max(0, level - 60) * 1200) +
                    (Math.Max(0, level - 70) * 1700) +
                    (Math.Max(0, level - 80) * 2300) +
                    (Math.Max(0, level - 90) * 3000) +
                    15;
        }
    }
	
	/// <summary>
	/// A purchasable skin: its price in CurrencyType, its icon and atlas ids, its shop visibility,
	/// and the ids of its name and description text.
	/// </summary>
	[ProtoContract]
	public class CharacterSkin
    {
        [ProtoMember(1)]
		public int CharacterId { get; set; }

        [ProtoMember(2)]
		public int SkinId { get; set; }

        [ProtoMember(3)]
		public int Cost { get; set; }

        [ProtoMember(4)]
		public CurrencyTypes CurrencyType { get; set; }

        [ProtoMember(5)]
		public int IconID { get; set; }

        [ProtoMember(6)]
		public int IconAtlasID { get; set; }

        [ProtoMember(7)]
		public bool AvailableInShop { get; set; }

        [ProtoMember(10)]
		public int NameId { get; set; }

        [ProtoMember(11)]
		public int DescriptionId { get; set; }
    }

    /// <summary>
    /// The request models below name a character by the per-copy CharacterGuid rather than by
    /// CharacterId, which copies of one definition share.
    /// </summary>
    [ProtoContract]
    public class BoostCharacterRequestModel
    {
        [ProtoMember(1)]
        public Guid CharacterGuid { get; set; }
        [ProtoMember(2)]
        public int BoostAmount { get; set; }
    }
    
    [ProtoContract]
    public class FinishTrainingCharacterRequestModel
    {
        [ProtoMember(1)]
        public Guid CharacterGuid { get; set; }
        [ProtoMember(2)]
        public int Cost { get; set; }
    }
    
    [ProtoContract]
    public class SetActiveSkinRequestModel
	{
		[ProtoMember(1)]
		public Guid CharacterGuid { get; set; }

		[ProtoMember(2)]
		public int SkinId { get; set; }
	}
    
    [ProtoContract]
    public class PurchaseSkinRequestModel
	{
		[ProtoMember(1)]
		public Guid CharacterGuid { get; set; }

		[ProtoMember(2)]
		public int SkinId { get; set; }
	}
}
