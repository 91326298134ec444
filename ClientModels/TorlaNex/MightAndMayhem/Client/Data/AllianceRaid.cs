/*
 * Describes one alliance raid as a protobuf-net contract, where each ProtoMember number fixes a
 * property's field on the wire, so renumbering a member stops older data from reading into it.
 * Level and gold cost for each difficulty live in the Difficulties map. GetRaidLevel and
 * GetGoldCost look up an entry by key, and RecommendedLevel and Cost call them with key 1 without
 * being serialized themselves.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
    [ProtoContract]
    public class AllianceRaid {
        [ProtoMember(1)]
        public int Id { get; set; }
    
        [ProtoMember(2)]
        public string Name { get; set; }
    
        [ProtoMember(5)]
        public int CooldownTime { get; set; }
    
        [ProtoMember(7)]
        public List<int> Encounters { get; set; }

        [ProtoMember(8)]
        public int BannerId { get; set; }

        [ProtoMember(9)]
        public int BannerAtlasId { get; set; }

        [ProtoMember(10)]
        public int LevelRequirement { get; set; }
        
        [ProtoMember(11)]
        public int BackgroundId { get; set; }
        
        [ProtoMember(12)]
        public int RaidMapId { get; set; }
        
        [ProtoMember(13)]
        public int StartingLocaleX { get; set; }
        
        [ProtoMember(14)]
        public int StartingLocaleY { get; set; }
        
        [ProtoMember(17)]
        public int NameId { get; set; }
        
        [ProtoMember(18)]
        public int DescriptionId { get; set; }
        
        /// <summary>
        /// Keyed by difficulty number; the lookups below use only the key and never compare it with
        /// the value's own Difficulty property.
        /// </summary>
        [ProtoMember(19)]
        public Dictionary<int, AllianceRaidDifficulty> Difficulties { get; set; }

        /// <summary>
        /// Returns the entry's Level, or 0 when the key is missing, so with only keys 1 and 2,
        /// GetRaidLevel(3) gives 0, the same as a stored level of 0.
        /// </summary>
        public int GetRaidLevel(int difficulty) {
            return !Difficulties.ContainsKey(difficulty) ? 0 : Difficulties[difficulty].Level;
        }

        /// <summary>
        /// Same lookup as GetRaidLevel but returns the entry's Cost, also 0 for a missing key.
        /// </summary>
        public int GetGoldCost(int difficulty) {
            return !Difficulties.ContainsKey(difficulty) ? 0 : Difficulties[difficulty].Cost;
        }

        /// <summary>
        /// The raid's level at difficulty 1, where a raid begins.
        /// </summary>
        [ProtoIgnore]
        public int RecommendedLevel {
            get { return GetRaidLevel(1); }
        }

        /// <summary>
        /// Vault gold that begins the raid (at difficulty 1).
        /// </summary>
        [ProtoIgnore]
        public int Cost {
            get { return GetGoldCost(1); }
        }
    }
}
