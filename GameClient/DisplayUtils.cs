using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the screens: logging, alerts, icons, particles, opacity, time strings and the
/// chat censor.
/// Icons are named after the game data's atlas and icon ids, "{prefix}{atlasId}_{iconId}" (or
/// "{prefix}{id}" where the data has no atlas): iC character, bC character banner, bR region banner,
/// iA ability, iI item, iT battle flag, iB alliance boost, iF alliance flag part, iP skin, iS status
/// effect, iD draft rank, iW world event reward, iQ item quality. NGUI sprites take the name as
/// their sprite name, uGUI Images take the sprite of that name from the SpriteMap, and RawImages
/// load the texture of that name from Resources "UI/Icons/". A greyed icon is tinted GreyTint.
/// </summary>
public static class DisplayUtils
{
    public const string IconPath = "UI/Icons/";
    public const string ParticlePath = "Particles/";
    public const string EmotePath = "UI/Emotes/";

    public static readonly Color GreyTint = new Color(0.35f, 0.35f, 0.35f, 1f);

    /// <summary>
    /// Ids of the quick tip dialog's button labels in the game data's string table.
    /// </summary>
    public static readonly int[] QuickTipResponses = { 10601, 10602, 10603, 10604 };

    /// <summary>
    /// Words the chat and name censor masks, matched without regard to case.
    /// </summary>
    public static readonly List<string> CensoredWords = new List<string> { "fuck", "shit", "bitch", "cunt", "asshole", "bastard", "whore" };

    /// <summary>
    /// Set while a popup alert is on screen; modal alerts wait until it is cleared.
    /// </summary>
    public static bool PopupAlertActive;

    private static Runner _runner;

    #region Logging

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception ex)
    {
        Debug.LogException(ex);
    }

    /// <summary>
    /// Clears the in-game console text.
    /// </summary>
    public static void ClearLog()
    {
        LogManager.ClearLog();
    }

    /// <summary>
    /// Logs a warning and shows it to the player in an alert titled "Alert" (iAlert takes an empty
    /// title for the one already shown, and drops the alert).
    /// </summary>
    public static void LogAlert(string message)
    {
        LogWarning(message);
        ShowAlert("Alert", message, Localization.GetString(Localization.CommonStrings.Confirm));
    }

    /// <summary>
    /// Logs the message and shows it to the player as a push alert.
    /// </summary>
    public static void LogPushAlert(string message)
    {
        Log(message);
        ShowPushAlert(message);
    }

    #endregion

    #region Alerts and application

    public static void ShowAlert(string title, string message, string button)
    {
        iAlert.ShowAlert(title, message, button);
    }

    public static void ShowPushAlert(string message)
    {
        iPushAlert.ShowAlert(message);
    }

    /// <summary>
    /// A modal alert may open while no popup alert is showing.
    /// </summary>
    public static bool CanDisplayModal()
    {
        return !PopupAlertActive;
    }

    public static void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// A tip from the game data, or an empty string when it has none.
    /// </summary>
    public static string GetRandomTip()
    {
        if (Account.TotalTips == 0)
        {
            return string.Empty;
        }
        return Account.GetTip(UnityEngine.Random.Range(0, Account.TotalTips));
    }

    /// <summary>
    /// A button label for the quick tip dialog, picked at random.
    /// </summary>
    public static string GetRandomResponse()
    {
        return Localization.GetString(QuickTipResponses[UnityEngine.Random.Range(0, QuickTipResponses.Length)]);
    }

    #endregion

    #region Text

    /// <summary>
    /// The icon character that stands for a currency in label text (LogCharacters); each currency
    /// name of every game version maps onto one of them.
    /// </summary>
    public static string GetCurrencyIcon(CurrencyTypes currency)
    {
        switch (currency)
        {
            case CurrencyTypes.Orbs:
            case CurrencyTypes.Essence:
                return LogCharacters.Orb;
            case CurrencyTypes.Gold:
            case CurrencyTypes.Coins:
            case CurrencyTypes.Hard:
            case CurrencyTypes.Diamond:
                return LogCharacters.Gold;
            case CurrencyTypes.Gems:
            case CurrencyTypes.Premium:
            case CurrencyTypes.PremiumCurrency:
            case CurrencyTypes.HardCash:
            case CurrencyTypes.Commander:
                return LogCharacters.Gem;
            case CurrencyTypes.Dust:
            case CurrencyTypes.AscensionDust:
            case CurrencyTypes.DarkEssence:
            case CurrencyTypes.UP:
            case CurrencyTypes.SP:
                return LogCharacters.Dust;
            case CurrencyTypes.Tokens:
            case CurrencyTypes.EventCurrency:
            case CurrencyTypes.DailyTokens:
            case CurrencyTypes.Souls:
            case CurrencyTypes.RuntimeUsable:
                return LogCharacters.Token;
            case CurrencyTypes.Credits:
                return LogCharacters.Credit;
            default:
                return LogCharacters.Context;
        }
    }

    /// <summary>
    /// The icon character of a stat in label text: Attack for offense, Health for defense and
    /// health.
    /// </summary>
    public static string GetStatIcon(StatTypes stat)
    {
        switch (stat)
        {
            case StatTypes.Offense:
            case StatTypes.Primal:
                return LogCharacters.Attack;
            default:
                return LogCharacters.Health;
        }
    }

    /// <summary>
    /// The quality name of an item from the game data.
    /// </summary>
    public static string GetItemQuality(int itemId)
    {
        Item item;
        return GameMetadata.Items.TryGetValue(itemId, out item) ? item.Rarity : string.Empty;
    }

    /// <summary>
    /// "M:SS" under an hour, "H:MM:SS" from an hour on; negative times show as "0:00".
    /// </summary>
    public static string ConvertSecondsToTimeString(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
        int hours = (int)t.TotalHours;
        return hours > 0
            ? string.Format("{0}:{1:00}:{2:00}", hours, t.Minutes, t.Seconds)
            : string.Format("{0}:{1:00}", t.Minutes, t.Seconds);
    }

    /// <summary>
    /// A fractional time counts its started second.
    /// </summary>
    public static string ConvertSecondsToTimeString(float seconds)
    {
        return ConvertSecondsToTimeString(Mathf.CeilToInt(seconds));
    }

    /// <summary>
    /// "HH:MM:SS" under a day, "D:HH:MM:SS" from a day on; negative times show as "00:00:00".
    /// </summary>
    public static string ConvertSecondsToLongTimeString(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
        return t.Days > 0
            ? string.Format("{0}:{1:00}:{2:00}:{3:00}", t.Days, t.Hours, t.Minutes, t.Seconds)
            : string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
    }

    /// <summary>
    /// A time span in the language-neutral long form of ConvertSecondsToLongTimeString, for
    /// placing into a localized string.
    /// </summary>
    public static string TimespanToLocalizedString(TimeSpan span)
    {
        return ConvertSecondsToLongTimeString((int)span.TotalSeconds);
    }

    /// <summary>
    /// Masks every censored word that stands as a word of its own with asterisks of its length.
    /// </summary>
    public static string CensorMessage(string message)
    {
        return Censor(message, @"\b{0}\b");
    }

    /// <summary>
    /// Masks every censored word found anywhere in the name, since names are one word.
    /// </summary>
    public static string CensorDisplayName(string name)
    {
        return Censor(name, "{0}");
    }

    private static string Censor(string text, string pattern)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        foreach (string word in CensoredWords)
        {
            text = Regex.Replace(text, string.Format(pattern, Regex.Escape(word)), m => new string('*', m.Length), RegexOptions.IgnoreCase);
        }
        return text;
    }

    #endregion

    #region Icons

    public static void SetIcon(string atlas, string spriteName, UISprite sprite)
    {
        SetSprite(sprite, spriteName, false);
    }

    public static void SetBanner(string atlas, string spriteName, UISprite sprite)
    {
        SetSprite(sprite, spriteName, false);
    }

    public static void SetAbilityIcon(Ability ability, UISprite sprite, bool greyed = false)
    {
        SetSprite(sprite, AbilityIconName(ability), greyed);
    }

    public static void SetAbilityIcon(int abilityId, UISprite sprite, bool greyed = false)
    {
        SetAbilityIcon(FindAbility(abilityId), sprite, greyed);
    }

    public static void SetAbilityIcon(Ability ability, RawImage image, bool greyed = false)
    {
        SetTexture(image, AbilityIconName(ability), greyed);
    }

    public static void SetAbilityIcon(int abilityId, RawImage image, bool greyed = false)
    {
        SetAbilityIcon(FindAbility(abilityId), image, greyed);
    }

    /// <summary>
    /// A character id of -1 (or one the game data lacks) clears the icon. Icons are single frames,
    /// so allowSpriteAnimation changes nothing.
    /// </summary>
    public static void SetCharacterIcon(int characterId, int evolution, UISprite sprite, bool greyed = false, bool allowSpriteAnimation = true)
    {
        SetSprite(sprite, CharacterIconName(characterId, evolution), greyed);
    }

    public static void SetCharacterIcon(int characterId, int evolution, RawImage image, bool greyed = false, bool allowSpriteAnimation = true)
    {
        SetTexture(image, CharacterIconName(characterId, evolution), greyed);
    }

    public static void SetCharacterBanner(int characterId, int evolution, UISprite sprite)
    {
        Evolution evo = FindEvolution(characterId, evolution);
        SetSprite(sprite, evo == null ? string.Empty : IconName("bC", evo.BannerAtlasID, evo.BannerID), false);
    }

    public static void SetCharacterTypeIcon(int characterId, UISprite sprite)
    {
        Character character;
        SetSprite(sprite, GameMetadata.Characters.TryGetValue(characterId, out character) ? "icon_" + character.CharacterType.ToString().ToLower() : string.Empty, false);
    }

    public static void SetCharacterRaceIcon(int characterId, RawImage image)
    {
        Character character;
        SetTexture(image, GameMetadata.Characters.TryGetValue(characterId, out character) ? "icon_" + character.CharacterRace.ToString().ToLower() : string.Empty, false);
    }

    public static void SetCharacterSkinIcon(CharacterSkin skin, RawImage image)
    {
        SetTexture(image, skin == null ? string.Empty : IconName("iP", skin.IconAtlasID, skin.IconID), false);
    }

    public static void SetSkinPackageIcon(int skinPackageId, UISprite sprite)
    {
        SkinPackage package;
        SetSprite(sprite, GameMetadata.SkinPackages.TryGetValue(skinPackageId, out package) ? IconName("iP", package.IconAtlasID, package.IconID) : string.Empty, false);
    }

    /// <summary>
    /// Item icons are named after the item id; an id of -1 clears the icon.
    /// </summary>
    public static void SetItemIcon(int itemId, UISprite sprite, bool greyed = false, bool allowSpriteAnimation = true)
    {
        SetSprite(sprite, ItemIconName(itemId), greyed);
    }

    public static void SetItemIcon(int itemId, RawImage image, bool greyed = false, bool allowSpriteAnimation = true)
    {
        SetTexture(image, ItemIconName(itemId), greyed);
    }

    public static void SetItemQualityIcon(int itemId, UISprite sprite)
    {
        Item item;
        SetSprite(sprite, GameMetadata.Items.TryGetValue(itemId, out item) ? "iQ" + item.Quality : string.Empty, false);
    }

    public static void SetBattleFlagIcon(int battleFlagId, UISprite sprite)
    {
        SetSprite(sprite, BattleFlagIconName(battleFlagId), false);
    }

    public static void SetBattleFlagIcon(int battleFlagId, RawImage image)
    {
        SetTexture(image, BattleFlagIconName(battleFlagId), false);
    }

    /// <summary>
    /// A battle boost shows the icon of the ability it grants.
    /// </summary>
    public static void SetBattleBoostIcon(BattleBoost boost, RawImage image, bool greyed = false, bool allowSpriteAnimation = true)
    {
        SetAbilityIcon(boost == null ? -1 : boost.AbilityID, image, greyed);
    }

    public static void SetBattleBoostIcon(int battleBoostId, RawImage image, bool greyed = false, bool allowSpriteAnimation = true)
    {
        BattleBoost boost;
        SetBattleBoostIcon(GameMetadata.BattleBoosts.TryGetValue(battleBoostId, out boost) ? boost : null, image, greyed, allowSpriteAnimation);
    }

    public static void SetCastleIcon(int castleLevel, UISprite sprite)
    {
        SetSprite(sprite, "castle_" + castleLevel, false);
    }

    public static void SetCastleIcon(int castleLevel, RawImage image)
    {
        SetTexture(image, "castle_" + castleLevel, false);
    }

    public static void SetRegionBanner(int bannerAtlasId, int bannerId, UISprite sprite)
    {
        SetSprite(sprite, IconName("bR", bannerAtlasId, bannerId), false);
    }

    public static void SetRegionBanner(int bannerId, RawImage image, bool greyed = false)
    {
        SetTexture(image, "bR" + bannerId, greyed);
    }

    public static void SetAllianceBoostIcon(AllianceBoost boost, UISprite sprite)
    {
        SetSprite(sprite, boost == null ? string.Empty : IconName("iB", boost.IconAtlasId, boost.IconId), false);
    }

    public static void SetAllianceBoostIcon(AllianceBoost boost, RawImage image)
    {
        SetTexture(image, boost == null ? string.Empty : IconName("iB", boost.IconAtlasId, boost.IconId), false);
    }

    public static void SetAllianceFlagIcon(int flagIconId, UISprite sprite)
    {
        SetSprite(sprite, AllianceFlagIconName(flagIconId), false);
    }

    /// <summary>
    /// Shows the three parts of an alliance flag, each tinted with its colour from the flag data.
    /// </summary>
    public static void SetAllianceFlag(AllianceFlagData flag, UISprite primary, UISprite secondary, UISprite tertiary)
    {
        if (flag == null)
        {
            return;
        }
        SetSprite(primary, AllianceFlagIconName(flag.PrimaryId), false);
        SetSprite(secondary, AllianceFlagIconName(flag.SecondaryId), false);
        SetSprite(tertiary, AllianceFlagIconName(flag.TertiaryId), false);
        SetTint(primary, flag.PrimaryTint);
        SetTint(secondary, flag.SecondaryTint);
        SetTint(tertiary, flag.TertiaryTint);
    }

    public static void SetAllianceFlag(AllianceFlagData flag, RawImage primary, RawImage secondary, RawImage tertiary)
    {
        if (flag == null)
        {
            return;
        }
        SetTexture(primary, AllianceFlagIconName(flag.PrimaryId), false);
        SetTexture(secondary, AllianceFlagIconName(flag.SecondaryId), false);
        SetTexture(tertiary, AllianceFlagIconName(flag.TertiaryId), false);
        SetTint(primary, flag.PrimaryTint);
        SetTint(secondary, flag.SecondaryTint);
        SetTint(tertiary, flag.TertiaryTint);
    }

    public static void SetDraftRankIcon(int victories, UISprite sprite)
    {
        SetSprite(sprite, "iD" + victories, false);
    }

    public static void SetDraftRankIcon_ByRank(int rank, RawImage image, bool visible)
    {
        SetTexture(image, "iD" + rank, false);
        if (image != null)
        {
            image.enabled = visible;
        }
    }

    public static void SetWorldEventRewardIcon(WorldEventReward reward, RawImage image)
    {
        SetTexture(image, "iW" + (int)reward, false);
    }

    /// <summary>
    /// The cover shown over a world event reward of the given difficulty.
    /// </summary>
    public static void SetWorldEventRewardCoverIcon(int difficulty, RawImage image)
    {
        SetTexture(image, "iWC" + difficulty, false);
    }

    public static void SetStatusEffectIcon(StatusEffect effect, UISprite sprite)
    {
        SetSprite(sprite, effect == null ? string.Empty : effect.GetIconId(), false);
    }

    public static void SetStatusEffectIcon(StatusEffect effect, Image image)
    {
        SetImage(image, effect == null ? string.Empty : effect.GetIconId());
    }

    public static void SetCurrencyIcon(Image image, CurrencyTypes currency)
    {
        SetImage(image, "icon_" + currency.ToString().ToLower());
    }

    /// <summary>
    /// Battle text words are sprites named after the word.
    /// </summary>
    public static void SetBattleTextSprite(string word, UISprite sprite)
    {
        SetSprite(sprite, word, false);
    }

    public static void SetBattleTextSprite(string word, Image image)
    {
        SetImage(image, word);
    }

    /// <summary>
    /// The AP cost background is blue while the ability can be paid for and grey while it cannot,
    /// as in the ability tooltip.
    /// </summary>
    public static void SetAPCostColor(UISprite background, bool unaffordable)
    {
        SetSprite(background, unaffordable ? "circle_gray" : "circle_blue", false);
    }

    private static string IconName(string prefix, int atlasId, int iconId)
    {
        return string.Format("{0}{1}_{2}", prefix, atlasId, iconId);
    }

    private static Ability FindAbility(int abilityId)
    {
        Ability ability;
        return GameMetadata.Abilities.TryGetValue(abilityId, out ability) ? ability : null;
    }

    private static string AbilityIconName(Ability ability)
    {
        return ability == null ? string.Empty : IconName("iA", ability.IconAtlasID, ability.IconID);
    }

    private static Evolution FindEvolution(int characterId, int evolution)
    {
        Character character;
        return GameMetadata.Characters.TryGetValue(characterId, out character) ? character.GetEvolution(evolution) : null;
    }

    private static string CharacterIconName(int characterId, int evolution)
    {
        Evolution evo = FindEvolution(characterId, evolution);
        return evo == null ? string.Empty : IconName("iC", evo.IconAtlasID, evo.IconID);
    }

    private static string ItemIconName(int itemId)
    {
        return itemId < 0 ? string.Empty : "iI" + itemId;
    }

    private static string BattleFlagIconName(int battleFlagId)
    {
        BattleFlag flag;
        return GameMetadata.BattleFlags.TryGetValue(battleFlagId, out flag) ? IconName("iT", flag.IconAtlasID, flag.IconID) : string.Empty;
    }

    private static string AllianceFlagIconName(int flagIconId)
    {
        AllianceFlagIcon icon;
        return GameMetadata.AllianceFlagIcons.TryGetValue(flagIconId, out icon) ? IconName("iF", icon.AtlasId, icon.IconId) : string.Empty;
    }

    private static void SetSprite(UISprite sprite, string spriteName, bool greyed)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.spriteName = spriteName;
        Color tint = greyed ? GreyTint : Color.white;
        tint.a = sprite.color.a;
        sprite.color = tint;
    }

    /// <summary>
    /// An empty name clears the texture.
    /// </summary>
    private static void SetTexture(RawImage image, string textureName, bool greyed)
    {
        if (image == null)
        {
            return;
        }
        image.texture = string.IsNullOrEmpty(textureName) ? null : Resources.Load(IconPath + textureName, typeof(Texture)) as Texture;
        Color tint = greyed ? GreyTint : Color.white;
        tint.a = image.color.a;
        image.color = tint;
    }

    private static void SetImage(Image image, string spriteName)
    {
        if (image == null)
        {
            return;
        }
        SpriteMap.Init();
        image.sprite = string.IsNullOrEmpty(spriteName) ? null : SpriteMap.GetSprite(spriteName);
    }

    private static void SetTint(UISprite sprite, float[] rgba)
    {
        if (sprite != null && rgba != null && rgba.Length >= 3)
        {
            sprite.color = new Color(rgba[0], rgba[1], rgba[2], rgba.Length > 3 ? rgba[3] : sprite.color.a);
        }
    }

    private static void SetTint(Graphic graphic, float[] rgba)
    {
        if (graphic != null && rgba != null && rgba.Length >= 3)
        {
            graphic.color = new Color(rgba[0], rgba[1], rgba[2], rgba.Length > 3 ? rgba[3] : graphic.color.a);
        }
    }

    #endregion

    #region Layout, layers and opacity

    /// <summary>
    /// Pins a uGUI element to the centre or the bottom middle of its parent.
    /// </summary>
    public static void SetAnchor(Anchor anchor, RectTransform rect)
    {
        if (rect == null)
        {
            return;
        }
        Vector2 point = anchor == Anchor.Bottom ? new Vector2(0.5f, 0f) : new Vector2(0.5f, 0.5f);
        rect.anchorMin = point;
        rect.anchorMax = point;
        rect.pivot = point;
    }

    /// <summary>
    /// Puts t and everything under it on the named layer.
    /// </summary>
    public static void SetLayerRecursively(Transform t, string layerName)
    {
        SetLayer(t, LayerMask.NameToLayer(layerName));
    }

    private static void SetLayer(Transform t, int layer)
    {
        foreach (Transform child in t.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = layer;
        }
    }

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        if (graphic == null)
        {
            return;
        }
        Color c = graphic.color;
        c.a = alpha;
        graphic.color = c;
    }

    /// <summary>
    /// Sets the opacity of every NGUI widget and uGUI graphic in obj and its children.
    /// </summary>
    public static void SetUIObjectOpacity(GameObject obj, float alpha)
    {
        if (obj == null)
        {
            return;
        }
        foreach (UIWidget widget in obj.GetComponentsInChildren<UIWidget>(true))
        {
            widget.alpha = alpha;
        }
        foreach (Graphic graphic in obj.GetComponentsInChildren<Graphic>(true))
        {
            graphic.SetAlpha(alpha);
        }
    }

    /// <summary>
    /// Fades obj from its first widget's current opacity to alpha.
    /// </summary>
    public static void FadeUIObjectOpacity(GameObject obj, float alpha, float duration)
    {
        if (obj == null)
        {
            return;
        }
        UIWidget widget = obj.GetComponentInChildren<UIWidget>();
        Graphic graphic = obj.GetComponentInChildren<Graphic>();
        float from = widget != null ? widget.color.a : (graphic != null ? graphic.color.a : alpha);
        FadeUIObjectOpacity(obj, from, alpha, duration);
    }

    /// <summary>
    /// Sets obj to the from opacity, then changes it evenly to the to opacity over duration
    /// seconds, counted in real time unless ignoreTimeScale is false.
    /// </summary>
    public static void FadeUIObjectOpacity(GameObject obj, float from, float to, float duration, bool ignoreTimeScale = true)
    {
        if (obj == null)
        {
            return;
        }
        SetUIObjectOpacity(obj, from);
        runner.StartCoroutine(Fade(obj, from, to, duration, ignoreTimeScale));
    }

    public static void FadeInMenu(iManager menu, float duration)
    {
        FadeUIObjectOpacity(menu.gameObject, 0f, 1f, duration);
    }

    /// <summary>
    /// Waits for the given seconds of real time, whatever the time scale.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float waited = 0f;
        while (waited < seconds)
        {
            yield return null;
            waited += Time.unscaledDeltaTime;
        }
    }

    private static IEnumerator Fade(GameObject obj, float from, float to, float duration, bool ignoreTimeScale)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            yield return null;
            if (obj == null)
            {
                yield break;
            }
            elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            SetUIObjectOpacity(obj, Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
        }
        SetUIObjectOpacity(obj, to);
    }

    #endregion

    #region Particles and models

    public static Transform LoadUIParticle(string name, Transform parent)
    {
        return LoadUIParticle(name, parent, Vector3.zero);
    }

    /// <summary>
    /// Plays a particle effect under parent on parent's layer: the prefab from Resources
    /// "Particles/{name}" is copied, placed at offset and scaled by scale. With a lifetime above
    /// zero the copy is destroyed after that many seconds.
    /// </summary>
    public static Transform LoadUIParticle(string name, Transform parent, Vector3 offset, float scale = 1f, float lifetime = 0f)
    {
        Transform t = SpawnParticle(name, parent, offset, scale, lifetime);
        if (t != null && parent != null)
        {
            SetLayer(t, parent.gameObject.layer);
        }
        return t;
    }

    public static Transform LoadUIParticle(string name, Transform parent, float scale, float lifetime)
    {
        return LoadUIParticle(name, parent, Vector3.zero, scale, lifetime);
    }

    /// <summary>
    /// Plays a particle effect on target, on the UI layer when the target is shown in a menu and
    /// on the target's own layer otherwise.
    /// </summary>
    public static Transform AttachParticle(string name, Transform target, bool uiLayer)
    {
        Transform t = SpawnParticle(name, target, Vector3.zero, 1f, 0f);
        if (t != null && target != null)
        {
            SetLayer(t, uiLayer ? LayerMask.NameToLayer("UI") : target.gameObject.layer);
        }
        return t;
    }

    private static Transform SpawnParticle(string name, Transform parent, Vector3 offset, float scale, float lifetime)
    {
        GameObject prefab = Resources.Load(ParticlePath + name, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            LogWarning("DisplayUtils : No particle named [" + name + "]");
            return null;
        }

        GameObject obj = UnityEngine.Object.Instantiate(prefab);
        obj.name = name;
        Transform t = obj.transform;
        if (parent != null)
        {
            t.SetParent(parent, false);
        }
        t.localPosition = offset;
        t.localScale = t.localScale * scale;

        if (lifetime > 0f)
        {
            UnityEngine.Object.Destroy(obj, lifetime);
        }
        return t;
    }

    /// <summary>
    /// Shows an emote under parent in place of the one shown before: the prefab from Resources
    /// "UI/Emotes/{packageId}_{emoteId}", placed at offset.
    /// </summary>
    public static void LoadEmote(Transform parent, int packageId, int emoteId)
    {
        LoadEmote(parent, packageId, emoteId, Vector3.zero);
    }

    public static void LoadEmote(Transform parent, int packageId, int emoteId, Vector3 offset)
    {
        if (parent == null)
        {
            return;
        }
        foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
        {
            if (child != parent && child.parent == parent)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        GameObject prefab = Resources.Load(string.Format("{0}{1}_{2}", EmotePath, packageId, emoteId), typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            LogWarning(string.Format("DisplayUtils.LoadEmote : No emote [{0}_{1}]", packageId, emoteId));
            return;
        }
        Transform t = UnityEngine.Object.Instantiate(prefab).transform;
        t.SetParent(parent, false);
        t.localPosition = offset;
        SetLayer(t, parent.gameObject.layer);
    }

    /// <summary>
    /// Loads a character model (as CharacterLoader finds it) and renders it into container. The
    /// copy is named name; null when the character or its model is missing.
    /// </summary>
    public static Transform LoadUICharacter(RawImage container, int characterId, int evolution, int skin, float focusDistance, bool fitToBounds, string name)
    {
        Character character;
        GameAssetInfo asset;
        if (!GameMetadata.Characters.TryGetValue(characterId, out character) || !GameMetadata.Assets.TryGetValue(character.AssetBundleID, out asset))
        {
            LogError("DisplayUtils.LoadUICharacter : Invalid Character Id [" + characterId + "]");
            return null;
        }

        string file = asset.Filename.Split('.')[0];
        string path = string.Format("Asset Bundles/Characters/{0}/prefabs/{1}/{2}e{3}_{1}", file.ToUpper(), skin, file, evolution);
        GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            LogError("DisplayUtils.LoadUICharacter : No model at [" + path + "]");
            return null;
        }

        GameObject model = UnityEngine.Object.Instantiate(prefab);
        model.name = name;
        container.Render3D(model, null, fitToBounds, focusDistance);
        return model.transform;
    }

    #endregion

    private static Runner runner
    {
        get
        {
            if (_runner == null)
            {
                GameObject obj = new GameObject("DisplayUtils");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                _runner = obj.AddComponent<Runner>();
            }
            return _runner;
        }
    }

    /// <summary>
    /// Runs the fades, which a static class cannot run itself.
    /// </summary>
    private class Runner : MonoBehaviour
    {
    }
}
