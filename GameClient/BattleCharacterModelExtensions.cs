/*
 * Resolves a battle character's static game data from the model's character id and evolution, and
 * builds or copies battle models. Most getters go through GetBaseCharacter, or through
 * GetEvolutionData, which itself calls GetBaseCharacter, so each such call does a fresh metadata
 * lookup and writes a log line.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using ClientCharacter = TorlaNex.MightAndMayhem.Client.Data.Character;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client;

public static class BattleCharacterModelExtensions
{
    public static ClientCharacter GetBaseCharacter(this BattleCharacterModel model)
    {
        // Every getter in this class reaches this line, so each call logs once.
        UnityEngine.Debug.Log(string.Format("Model Id {0}",model.CharacterID));
        // An id with no entry in GameMetadata.Characters makes this lookup fail instead of
        // returning null.
        return GameMetadata.Characters[model.CharacterID];
    }

    public static Evolution GetEvolutionData(this BattleCharacterModel model)
    {
        // Evolutions is indexed directly by the model's Evolution number;
        // BattleSystem.BuildBattleCharacter defaults that number to 1.
        return model.GetBaseCharacter().Evolutions[model.Evolution];
    }

    public static Ability[] GetAbilities(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().Abilities;
    }

    public static int GetAssetBundleID(this BattleCharacterModel model)
    {
        return model.GetBaseCharacter().AssetBundleID;
    }

    public static int GetIconAtlasID(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().IconAtlasID;
    }

    public static int GetIconID(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().IconID;
    }

    public static int GetBannerAtlasID(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().BannerAtlasID;
    }

    public static int GetBannerID(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().BannerID;
    }

    public static bool IsElite(this BattleCharacterModel model)
    {
        return model.GetBaseCharacter().IsElite;
    }

    public static string GetName(this BattleCharacterModel model)
    {
        return model.GetEvolutionData().Name;
    }

    /// <summary>
    /// BattleSystem.BuildBattleCharacter with offense and defense scaled by baseStatMultiplier,
    /// and full health.
    /// </summary>
    public static BattleCharacterModel BuildBattleCharacter(this ClientCharacter data, int level, int evolution, int skin, float baseStatMultiplier, System.Collections.Generic.List<int> items = null)
    {
        BattleCharacterModel model = BattleSystem.BuildBattleCharacter(data, level, evolution, skin, items);
        // The multiplier is stored on the model as well as applied, so the unscaled stats can be
        // related back to it.
        model.BaseStatMultiplier = baseStatMultiplier;
        model.Offense *= baseStatMultiplier;
        model.Defense *= baseStatMultiplier;
        // Health is set after scaling, so it follows the multiplied defense, rounded up: Defense
        // 8.4 with multiplier 1.25 gives 10.5, so Health is 11.
        model.Health = UnityEngine.Mathf.CeilToInt(model.Defense);
        return model;
    }

    /// <summary>
    /// A copy of the model. The callers find the copy again by the original's BattleCharacterGuid,
    /// so it keeps that id unless newGuid is set.
    /// </summary>
    public static BattleCharacterModel Duplicate(this BattleCharacterModel model, bool newGuid)
    {
        // With no arguments this resolves to the model's own Duplicate, not to this extension.
        BattleCharacterModel copy = model.Duplicate();
        if (newGuid)
        {
            // A new id is needed when the copy must exist alongside the original without being
            // mistaken for it.
            copy.BattleCharacterGuid = System.Guid.NewGuid();
        }
        return copy;
    }
}
