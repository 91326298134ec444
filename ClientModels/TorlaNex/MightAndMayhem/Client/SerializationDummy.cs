/*
 * Collects a wide set of network, authentication, social, battle, alliance and account model types
 * as properties of one protobuf-net contract class, so that a serializer model built for this
 * single class reaches every one of those types through its members. Each property is an
 * independent slot with its own field tag, and nothing in the class ties the slots together or
 * requires any order of assignment. Only the attribute-tagged properties take part in encoding,
 * and the tags 1 to 31 and 33 to 66 identify them on the wire.
 */
using System;
using System.Collections.Generic;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client
{
    /// <summary>
    /// ProtoContract makes protobuf-net treat the class as a contract type. The number in each
    /// ProtoMember is that property's field tag in the encoded bytes. Tags must stay unique within
    /// this class, and changing a tag alters the encoded form, so data written earlier would no
    /// longer map onto the same property.
    /// </summary>
    [ProtoContract()]
    public class SerializationDummy
    {
        /// <summary>
        /// Every member is an auto-property with no initializer, so reference-typed slots start as
        /// null. protobuf-net writes nothing for a null member, so an instance with only one slot
        /// assigned encodes just that one field.
        /// </summary>
        [ProtoMember(1)]
        public NetworkMessage m { get; set; }

        [ProtoMember(2)]
        public NetworkMessageTypes mt { get; set; }

        [ProtoMember(3)]
        public AuthenticateUserRequestModel a1 { get; set; }

        [ProtoMember(4)]
        public AuthErrorResponseModel a2 { get; set; }

        [ProtoMember(5)]
        public DeviceLoginRequestModel d1 { get; set; }

        [ProtoMember(6)]
        public DeviceRegistrationRequestModel d2 { get; set; }

        [ProtoMember(7)]
        public SelrolinDeviceTypes kt { get; set; }

        [ProtoMember(8)]
        public RegisterUserRequestModel r1 { get; set; }

        [ProtoMember(9)]
        public ValidateSessionRequestModel v { get; set; }

        /// <summary>
        /// The second network-level message slot takes tag 10. It sits between the
        /// session-validation request at tag 9 and the error-log model at tag 11, so these tags run
        /// in an unbroken sequence from 1.
        /// </summary>
        [ProtoMember(10)]
        public GameMessage m2 { get; set; }

        [ProtoMember(11)]
        public ClientErrorLogModel c { get; set; }

        /// <summary>
        /// Tags 12 to 18 hold the social binding, friend-list and friendship models from the
        /// imported social namespace, referenced here by short name through the using directives.
        /// </summary>
        [ProtoMember(12)]
        public BindSocialTokenRequest b { get; set; }

        [ProtoMember(13)]
        public UnbindSocialTokenRequest u { get; set; }

        [ProtoMember(14)]
        public PostSocialFriendListRequest p { get; set; }

        [ProtoMember(15)]
        public FriendshipManagementRequest f1 { get; set; }

        [ProtoMember(16)]
        public FriendshipManagementResponse f2 { get; set; }

        [ProtoMember(17)]
        public AccountFriendshipList a3 { get; set; }

        [ProtoMember(18)]
        public AccountFriendship a4 { get; set; }

        /// <summary>
        /// Battle System
        /// </summary>

        [ProtoMember(19)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleCharacterModel a19 { get; set; }

        /// <summary>
        /// From tag 19 onward, most properties name their types by fully qualified name rather than
        /// through a using directive. The property name mirrors the tag number, for example a20 at
        /// tag 20.
        /// </summary>
        [ProtoMember(20)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel a20 { get; set; }

        [ProtoMember(21)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTeamModel a21 { get; set; }

        [ProtoMember(22)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleAccountModel a22 { get; set; }

        [ProtoMember(23)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleDataModel a23 { get; set; }

        [ProtoMember(24)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.StartBattleRequestModel a24 { get; set; }

        [ProtoMember(25)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.DuelRequestModel a25 { get; set; }

        [ProtoMember(26)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleEvent a26 { get; set; }

        [ProtoMember(27)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleState a27 { get; set; }

        [ProtoMember(28)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleResultsModel a28 { get; set; }

        [ProtoMember(29)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleResultsAccountModel a29 { get; set; }

        [ProtoMember(30)]
        public TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleOption a30 { get; set; }

        /// <summary>
        /// Tag 31 is the last one before the alliance group. No member carries tag 32, so the
        /// numbering resumes at 33 with the alliance data types.
        /// </summary>
        [ProtoMember(31)]
        public TorlaNex.MightAndMayhem.Client.Models.CompletedMission a31 { get; set; }

        /// <summary>
        /// Alliance Data
        /// </summary>

        [ProtoMember(33)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceData a33 { get; set; }

        [ProtoMember(34)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceListData a34 { get; set; }

        [ProtoMember(35)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceLog a35 { get; set; }

        [ProtoMember(36)]
        public TorlaNex.MightAndMayhem.Client.Data.NewAllianceModel a36 { get; set; }

        [ProtoMember(37)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceMemberData a37 { get; set; }

        [ProtoMember(38)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceMemberTransactionModel a38 { get; set; }

        [ProtoMember(39)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceMemberTransactionTotal a39 { get; set; }

        [ProtoMember(40)]
        public TorlaNex.MightAndMayhem.Client.Data.AlliancePendingMemberData a40 { get; set; }

        [ProtoMember(41)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceMembershipRequestModel a41 { get; set; }

        [ProtoMember(42)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceMembershipAcceptanceModel a42 { get; set; }

        [ProtoMember(43)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement a43 { get; set; }

        [ProtoMember(44)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceAchievementData a44 { get; set; }

        [ProtoMember(45)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceBoost a45 { get; set; }

        [ProtoMember(46)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceBoostData a46 { get; set; }

        [ProtoMember(47)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon a47 { get; set; }

        [ProtoMember(48)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceFlagData a48 { get; set; }

        [ProtoMember(49)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceRaid a49 { get; set; }

        [ProtoMember(50)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceRaidData a50 { get; set; }

        [ProtoMember(51)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter a51 { get; set; }

        [ProtoMember(52)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceLootTableData a52 { get; set; }

        [ProtoMember(53)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounterData a53 { get; set; }

        /// <summary>
        /// Tags 54 to 57 hold the encounter result and character models. They live in the same Data
        /// namespace as the alliance types around them.
        /// </summary>
        [ProtoMember(54)]
        public TorlaNex.MightAndMayhem.Client.Data.HordeEncounterResultsModel a54 { get; set; }

        [ProtoMember(55)]
        public TorlaNex.MightAndMayhem.Client.Data.BossEncounterResultsModel a55 { get; set; }

        [ProtoMember(56)]
        public TorlaNex.MightAndMayhem.Client.Data.BossEncounterCharacterModel a56 { get; set; }

        [ProtoMember(57)]
        public TorlaNex.MightAndMayhem.Client.Data.SoloEncounterResultsModel a57 { get; set; }

        [ProtoMember(58)]
        public TorlaNex.MightAndMayhem.Client.Data.AllianceRewardDataModel a58 { get; set; }

        /// <summary>
        /// AccountData
        /// </summary>

        [ProtoMember(59)]
        public Dictionary<Int32, String> a59 { get; set; }

        /// <summary>
        /// The account group begins at tag 59 with a59, a Dictionary&lt;Int32, String&gt;. That is
        /// the only collection-typed slot in the class, and protobuf-net encodes it as repeated
        /// key/value entries rather than as a single nested message.
        /// </summary>
        [ProtoMember(60)]
        public TorlaNex.MightAndMayhem.Client.Data.SetDisplayNameRequestModel a60 { get; set; }

        [ProtoMember(61)]
        public TorlaNex.MightAndMayhem.Client.Data.CharacterData a61 { get; set; }

        [ProtoMember(62)]
        public TorlaNex.MightAndMayhem.Client.Data.ItemData a62 { get; set; }

        [ProtoMember(63)]
        public TorlaNex.MightAndMayhem.Client.Data.AccountData a63 { get; set; }

        /// <summary>
        /// a64 is the one member past tag 18 whose type comes from the social namespace instead of
        /// the MightAndMayhem namespaces.
        /// </summary>
        [ProtoMember(64)]
        public TorlaNex.Social.Models.SystemMessage a64 { get; set; }
        
        [ProtoMember(65)]
        public TorlaNex.MightAndMayhem.Client.Data.VerifiedPurchaseOrder a65 { get; set; }

        /// <summary>
        /// Tag 66 is the highest in use. Any new slot needs a tag that differs from every tag
        /// above, such as 67, or protobuf-net cannot tell the fields apart.
        /// </summary>
        [ProtoMember(66)]
        public TorlaNex.MightAndMayhem.Client.Data.SystemNotice a66 { get; set; }

    }
}
