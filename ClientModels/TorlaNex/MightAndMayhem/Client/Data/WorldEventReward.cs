/*
 * World event reward kinds valued 0 to 36 in order, marked with protobuf-net's ProtoContract
 * attribute.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public enum WorldEventReward
	{
		None,
		SmallChest,
		Chest,
		LargeChest,
		BossChest,
		BattleBoost,
		Gems,
		ItemCrate,
		PremiumItemCrate,
		CharacterCrate,
		PremiumCharacterCrate,
		Orbs,
		Gold,
		EventItem1,
		EventItem2,
		EventItem3,
		EventItem4,
		EventItem5,
		EventItem6,
		/// <summary>
		/// Chest100 is value 19, so the number in its name is not its value; reordering any member
		/// changes every later member's number.
		/// </summary>
		Chest100,
		ChestRarity_Key,
		ChestRarity_Quartz,
		ChestRarity_Topaz,
		ChestRarity_Garnet,
		ChestRarity_Amethyst,
		ChestRarity_Diamond,
		MightyPoints,
		GoldSimoleon,
		Trophy,
		BossSimoleon,
		SapphireSimoleon,
		DiamondSimoleon,
		SilverSimoleon,
		Coins,
		Item,
		Crate,
		Resource
	}
}
