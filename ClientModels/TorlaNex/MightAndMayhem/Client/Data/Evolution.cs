using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// One evolution stage of a character: its look, the level it needs, the materials it costs
    /// and its abilities.
    /// </summary>
    [ProtoContract]
    public class Evolution
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public int CharacterID { get; set; }

        /// <summary>
        /// Stage number, counted from 0 for the base form.
        /// </summary>
        [ProtoMember(3)]
        public int EvolutionNumber { get; set; }

        /// <summary>
        /// Character level needed to evolve into this stage.
        /// </summary>
        [ProtoMember(4)]
        public int EvolutionLevel { get; set; }

        [ProtoMember(5)]
        public string Name { get; set; }

        [ProtoMember(6)]
        public int NameId { get; set; }

        [ProtoMember(7)]
        public string Description { get; set; }

        [ProtoMember(8)]
        public string Flavor { get; set; }

        [ProtoMember(9)]
        public int FlavorId { get; set; }

        [ProtoMember(10)]
        public string PrefabID { get; set; }

        [ProtoMember(11)]
        public int IconAtlasID { get; set; }

        [ProtoMember(12)]
        public int IconID { get; set; }

        [ProtoMember(13)]
        public int BannerAtlasID { get; set; }

        [ProtoMember(14)]
        public int BannerID { get; set; }

        /// <summary>
        /// Item ids spent to evolve into this stage.
        /// </summary>
        [ProtoMember(15)]
        public List<int> EvolutionMats { get; set; }

        [ProtoMember(16)]
        public List<int> AbilityIDs { get; set; }

        /// <summary>
        /// Not serialized: filled from AbilityIDs on the client, null until then.
        /// </summary>
        [ProtoIgnore]
        public Ability[] Abilities { get; set; }

        public Evolution()
        {
            EvolutionMats = new List<int>();
            AbilityIDs = new List<int>();
        }
    }
}
