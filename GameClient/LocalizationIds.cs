// Holders of string ids that screens and battle effects pass to Localization.GetString and
// LocalizedText.SetText. The numbers index the game data's string table, which the server sends
// (see Localization).

/// <summary>
/// String ids of tutorial conversations and battle results.
/// </summary>
public static class _
{
    public const int tutorial_contextual_arena_conversation_1 = 10201;
    public const int tutorial_contextual_arena_conversation_2 = 10202;
    public const int tutorial_contextual_events_conversation_1 = 10203;
    public const int tutorial_contextual_events_conversation_2 = 10204;
    public const int tutorial_contextual_tournaments_conversation_1 = 10205;
    public const int tutorial_contextual_tournaments_conversation_2 = 10206;
    public const int tutorial_contextual_alliances_conversation_1 = 10207;
    public const int tutorial_contextual_alliances_conversation_2 = 10208;
    public const int Matchmaking_BattleType_Boss = 10209;
    public const int battle_results_boss_healthy = 10210;
    public const int battle_results_boss_wounded = 10211;
    public const int character_role_offense = 10212;
    public const int character_role_defense = 10213;
    public const int character_role_healing = 10214;
}

/// <summary>
/// String ids of shop headers and trophy ranks.
/// </summary>
public static class LanguageIds
{
    public const int ShopPurchase_OneTime = 10301;
    public const int IconHeader_MostPopular = 10302;
    public const int IconHeader_BestValue = 10303;
    public const int IconHeader_Exclusive = 10304;
    public const int ShopHeader_FreeGemsOnX = 10305;
    public const int IconHeader_UnitStorageFull = 10306;
    public const int IconHeader_UnitStorageUpgrade = 10307;
    public const int ShopInfo_GoldPouchFillDescription = 10308;
    public const int IconSublabel_CharacterPool = 10309;
    public const int Rank_Novice = 10310;
    public const int Rank_Soldier = 10311;
    public const int Rank_Knight = 10312;
    public const int Rank_Baron = 10313;
    public const int Rank_Earl = 10314;
    public const int Rank_Duke = 10315;
}

/// <summary>
/// String ids of battle elements.
/// </summary>
public static class LocalizationElements
{
    public const int SE_MinibossImmunity = 10501;
}

public static class BackEnd
{
    /// <summary>
    /// String ids of the messages shown when a status effect is applied.
    /// </summary>
    public static class BELocalizedResponses
    {
        public const int SEApplied_LifeLeech = 10401;
        public const int SEApplied_Magnetism = 10402;
        public const int SEApplied_MarkedForDeath = 10403;
        public const int SEApplied_PassivePowerBoost = 10404;
        public const int SEApplied_Polarize = 10405;
    }
}

/// <summary>
/// Language containers a LocalizedText can be told to use for text that is not looked up. Local
/// is the current language (0, as LocalizedText reads it); Global matches no language, so the
/// text keeps its own font.
/// </summary>
public static class StringContainers
{
    public const int Local = 0;
    public const int Global = -1;
}
