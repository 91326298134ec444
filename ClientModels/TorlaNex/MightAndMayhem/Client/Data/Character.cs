/*
 * Describes one character definition in a form that can be serialized with protobuf. It covers
 * flags, linked ids, shop prices and per-evolution data kept in the Evolutions dictionary, keyed
 * by evolution number. Lookups into that dictionary return null or 0 for a missing key instead of
 * throwing. Elite characters never evolve; other characters go from evolution 1 to 2 at level 25
 * and from 2 to 3 at level 50, and evolution 3 is the last. Base power and health come only from
 * level formulas, so they are the same for every character.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;
using System.Collections.Generic;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Each field is identified in serialized data by its tag number, so an existing tag must keep
    /// its number; tags 2, 8 to 10 and 13 are not used here.
    /// </summary>
    [ProtoContract]
    public class Character
    {
        public Character()
        {
            // Evolutions gets an empty dictionary so that the lookups below don't meet a null on a
            // new object; Skins gets no such default.
            Evolutions = new Dictionary<int, Evolution>();
        }

        [ProtoMember(1)]
        public int CharacterID { get; set; }
        [ProtoMember(3)]
        public bool IsElite { get; set; }
        [ProtoMember(4)]
        public bool IsNPC { get; set; }
        [ProtoMember(5)]
        public Dictionary<int, Evolution> Evolutions { get; set; }
        [ProtoMember(6)]
        public CharacterTypes CharacterType { get; set; }
        [ProtoMember(7)]
        public int AssetId { get; set; }
        [ProtoMember(11)]
        public int LinkedEliteID { get; set; }
        [ProtoMember(12)]
        public int LinkedFighterId { get; set; }
        [ProtoMember(14)]
        public int StartingLevel { get; set; }
        [ProtoMember(15)]
        public int EventId { get; set; }
        [ProtoMember(16)]
        public CharacterRaces CharacterRace { get; set; }
        [ProtoMember(17)]
        public int Size { get; set; }
        [ProtoMember(18)]
        public Dictionary<int, CharacterSkin> Skins { get; set; }
        [ProtoMember(19)]
        public bool IsAvailableInDraft { get; set; }
        [ProtoMember(20)]
        public bool IsAvailableInCrates { get; set; }
        [ProtoMember(21)]
        public int Rarity { get; set; }
        [ProtoMember(22)]
        public int PurchaseCost { get; set; }
        [ProtoMember(23)]
        public CurrencyTypes PurchaseCurrencyType { get; set; }
        /// <summary>
        /// Gems that unlock the character before the castle reaches its StartingLevel.
        /// </summary>
        [ProtoMember(24)]
        public int EarlyPurchaseCost { get; set; }
        /// <summary>
        /// Sale price of a special offer, paid in PurchaseCurrencyType.
        /// </summary>
        [ProtoMember(25)]
        public int SpecialPurchaseCost { get; set; }

        /// <summary>
        /// The asset bundle of the character's models: the same id as AssetId.
        /// </summary>
        [ProtoIgnore]
        public int AssetBundleID
        {
            get { return AssetId; }
            set { AssetId = value; }
        }

        public Evolution GetEvolution(int evolution)
        {
            // A missing key, for example evolution 4, returns null instead of throwing
            // KeyNotFoundException.
            if (!Evolutions.ContainsKey(evolution))
                return null;
            return Evolutions[evolution];
        }

        public Ability[] GetAbilities(int evolution)
        {
            // Returns the evolution's own Abilities array, or null when the evolution is missing.
            if (!Evolutions.ContainsKey(evolution))
                return null;
            return Evolutions[evolution].Abilities;
        }
        
        public int GetName(int evolution = 1)
        {
            // Returns 0 rather than null for a missing evolution; with no argument it reads
            // evolution 1.
            if (!Evolutions.ContainsKey(evolution))
                return 0;
            return Evolutions[evolution].NameId;
        }
        
        public int GetFlavor(int evolution = 1)
        {
            if (!Evolutions.ContainsKey(evolution))
                return 0;
            return Evolutions[evolution].FlavorId;
        }
        
        /// <summary>
        /// Level 4 gives 4*5+45 = 65, while level 5 jumps to 5*5+95 = 120.
        /// </summary>
        public static int CalculateBasePower(int level)
        {
            if (level < 5)
            {
                return (level * 5) + 45;
            }
            return (level * 5) + 95;
        }

        /// <summary>
        /// Level 4 gives 4*50+450 = 650, while level 5 gives 5*65+935 = 1260, using a steeper slope
        /// from there on.
        /// </summary>
        public static int CalculateBaseHealth(int level)
        {
            if (level < 5)
            {
                return (level * 50) + 450;
            }
            return (level * 65) + 935;
        }
        
        public bool CanEvolve(int evolution, int level)
        {
            // An elite can never evolve, whatever its level; for others, evolution 1 needs level
            // 25 and evolution 2 needs level 50, and evolution 3 or any other value returns false.
            if (IsElite)
                return false;
                
            if(evolution == 1)
                return level >= 25;
            else if(evolution == 2)
                return level >= 50;
            
            return false;
        }
        
        /// <summary>
        /// Whether the character can evolve past this evolution at all, whatever its level.
        /// </summary>
        public bool CanEvolve(int evolution)
        {
            return !AtMaxEvolution(evolution);
        }

        /// <summary>
        /// Offense (power) at a level: the base power of that level; an evolution does not change
        /// the base stats.
        /// </summary>
        public float GetOffense(int level, int evolution = 1)
        {
            return CalculateBasePower(level);
        }

        /// <summary>
        /// Defense (health) at a level: the base health of that level.
        /// </summary>
        public float GetDefense(int level, int evolution = 1)
        {
            return CalculateBaseHealth(level);
        }

        public bool AtMaxEvolution(int evolution)
        {
            // An elite counts as fully evolved at any evolution; otherwise only evolution 3 is the
            // last.
            if (IsElite)
                return true;
                
            return evolution == 3;
        }
        
        public int GetNextEvolutionLevel(int evolution)
        {
            // Returns 0 both for an elite and for an evolution with no next step, so 0 means there
            // is no further threshold; the levels match CanEvolve(evolution, level).
            if (IsElite)
                return 0;
                
            if(evolution == 1)
                return 25;
            else if(evolution == 2)
                return 50;
                
            return 0;
        }

        public int GetItemSlots(int evolution)
        {
            // An elite always has 3 slots; any other character has as many as its evolution
            // number, for example 2 at evolution 2.
            if (IsElite)
                return 3;
            return evolution;
        }
        
        public int GetRarityDisplayString()
        {
            // Returns a numeric id rather than text; Rarity 0, 1 and any value outside 0 to 3
            // share the same id.
            switch (Rarity)
            {
                case 0: return 5183;
                case 1: return 5183;
                case 2: return 5184;
                case 3: return 5185;
            }
            return 5183;
        }
        
        public int GetDestroyValue(int level)
        {
            // For example, level 10 at Rarity 2 gives 10*100*2 = 2000, and Rarity 0 always gives
            // 0.
            return level * 100 * Rarity;
        }
    }
}
