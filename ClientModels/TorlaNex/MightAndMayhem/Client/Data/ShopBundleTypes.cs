/*
 * Shop bundle packs valued 0 to 8, StarterPack being 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ShopBundleTypes
	{
		StarterPack,
		RatPack,
		MasterPack,
		WolfPack,
		RoboPack,
		OrcPack,
		DragonPack,
		VoidPack,
        BeastPack
    }
}
