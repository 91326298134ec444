/// <summary>
/// Ids of the crate rewards, passed as ints where a loot popup shows a crate.
/// </summary>
public enum BattleBoosts
{
    ItemCrate = 1,
    SuperItemCrate,
    CharacterCrate,
    SuperCharacterCrate,
    EliteCharacterCrate
}
