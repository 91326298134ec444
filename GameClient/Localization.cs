using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// The game's string table. Every string is looked up by a plain numeric id in the strings of the
/// current language, which the server sends as game data: the client asks with RequestLanguageData
/// and the reply, SendLanguageData, carries a LanguageData of TranslatedStringModels. The current
/// language is requested on start, with the game data; another the first time it is needed. An id
/// the current language lacks falls back to the default language, and an id neither has gives an
/// empty string, which LocalizedText treats as "keep the previous text".
/// </summary>
public static class Localization
{
    /// <summary>
    /// Ids of strings shared by many screens. The numbers index the game data's string table.
    /// </summary>
    public static class CommonStrings
    {
        public const int Yes = 10001;
        public const int No = 10002;
        public const int Confirm = 10003;
        public const int Cancel = 10004;
        public const int Send = 10005;
        public const int Are_you_sure = 10006;
        public const int Tap_To_Continue = 10007;
        public const int Unavailable = 10008;
        public const int AP = 10009;
        public const int Admin_Chest_Info = 10010;
        public const int On_The_Way_To_Player = 10011;
        public const int Item_Crate = 10012;
        public const int Mythic = 10013;
        public const int Crafted = 10014;
        public const int PlayerLevelRequirementEx = 10015;
        public const int ReachTrophiesToUnlock = 10016;
        public const int Team_not_full = 10017;
        public const int TeamHasPreparedRole = 10018;
        public const int ChooseYourRole = 10019;
        public const int DamageDealer = 10020;
        public const int TankDealer = 10021;
        public const int HealerDealer = 10022;
        public const int DescDamageRole = 10023;
        public const int DescTankRole = 10024;
        public const int DescHealerRole = 10025;
        public const int CRTutorial1 = 10026;
        public const int CRTutorial2 = 10027;
        public const int CRTutorial3 = 10028;
        public const int CRTutorial4 = 10029;
        public const int CRTutorial5 = 10030;
        public const int CRTutorial6 = 10031;
        public const int CRTutorial7 = 10032;
        public const int CRTutorial8 = 10033;
        public const int You_Must_Enter_Number_For_Gems = 10034;
        public const int You_Must_Enter_Number_For_Gold = 10035;
        public const int You_Must_Enter_Number_For_Orbs = 10036;
        public const int You_Must_Enter_Number_For_Tokens = 10037;
        public const int You_Must_Select_Positive_Gems = 10038;
        public const int You_Must_Select_Positive_Gold = 10039;
        public const int You_Must_Select_Positive_Orbs = 10040;
        public const int You_Must_Select_Positive_Tokens = 10041;
    }

    /// <summary>
    /// Ids of reward and loot strings. The numbers index the game data's string table.
    /// </summary>
    public static class IDs
    {
        public const int Loot_Reward = 10101;
        public const int Loot_Crate = 10102;
        public const int Loot_PremiumCrate = 10103;
        public const int Loot_CharacterCrate = 10104;
        public const int Loot_PremiumCharacterCrate = 10105;
        public const int Loot_EliteCharacterCrate = 10106;
        public const int TreasureChest_Label_Received = 10107;
        public const int BattleBoost_Title = 10108;
        public const int AccountReward_MM10_Info = 10109;
        public const int AccountReward_Platform_Subtitle = 10110;
    }

    /// <summary>
    /// The language used until the player picks another.
    /// </summary>
    public const int DefaultLanguage = 1;

    private const string LanguagePrefKey = "language";

    private static readonly Dictionary<int, Dictionary<int, string>> loadedLanguages = new Dictionary<int, Dictionary<int, string>>();
    private static readonly HashSet<int> requestedLanguages = new HashSet<int>();
    private static readonly Dictionary<LocalizedText, Action> textActions = new Dictionary<LocalizedText, Action>();
    private static int currentLanguage = -1;
    private static bool defaultLanguageLoaded;
    private static bool handlerRegistered;

    /// <summary>
    /// Raised once the strings of a newly chosen language are in place.
    /// </summary>
    public static event Action OnLanguageChanged;

    /// <summary>
    /// The player's language id, kept in PlayerPrefs; DefaultLanguage until one is chosen.
    /// </summary>
    public static int CurrentLanguage
    {
        get
        {
            if (currentLanguage < 0)
            {
                currentLanguage = PlayerPrefs.HasKey(LanguagePrefKey) ? PlayerPrefs.GetInt(LanguagePrefKey) : DefaultLanguage;
            }
            return currentLanguage;
        }
    }

    /// <summary>
    /// True once the strings of the language in use have arrived, and from then on. Asking also
    /// requests them if that has not happened yet.
    /// </summary>
    public static bool DefaultLanguageLoaded
    {
        get
        {
            RequestLanguage(CurrentLanguage);
            return defaultLanguageLoaded;
        }
    }

    public static string GetString(this int id)
    {
        return GetString(id, null);
    }

    /// <summary>
    /// The string for id, with args put into its {0}, {1}... places.
    /// </summary>
    public static string GetString(int id, params object[] args)
    {
        RequestLanguage(CurrentLanguage);

        string text;
        if (!TryGetString(CurrentLanguage, id, out text) && !TryGetString(DefaultLanguage, id, out text))
        {
            return string.Empty;
        }

        return (args == null || args.Length == 0) ? text : string.Format(text, args);
    }

    /// <summary>
    /// Switches the language. The strings are requested if they are not loaded yet, and
    /// OnLanguageChanged is raised once they are.
    /// </summary>
    public static void SetLanguage(int languageId)
    {
        if (languageId == CurrentLanguage)
        {
            return;
        }

        currentLanguage = languageId;
        PlayerPrefs.SetInt(LanguagePrefKey, languageId);

        if (loadedLanguages.ContainsKey(languageId))
        {
            LanguageChanged();
        }
        else
        {
            RequestLanguage(languageId);
        }
    }

    /// <summary>
    /// Keeps the action that writes owner's text, replacing the one kept before, and runs it again
    /// each time the language changes while owner exists. With invokeNow it also runs at once.
    /// </summary>
    public static void SetAction(Action action, LocalizedText owner, bool invokeNow)
    {
        textActions[owner] = action;

        if (invokeNow)
        {
            action();
        }
    }

    /// <summary>
    /// Takes in the strings of one language; a language sent again replaces its earlier strings.
    /// </summary>
    public static void LoadLanguage(LanguageData data)
    {
        var table = new Dictionary<int, string>();
        if (data.Strings != null)
        {
            foreach (TranslatedStringModel entry in data.Strings)
            {
                table[entry.Id] = entry.Text;
            }
        }

        loadedLanguages[data.LanguageId] = table;
        requestedLanguages.Remove(data.LanguageId);

        if (data.LanguageId == CurrentLanguage)
        {
            defaultLanguageLoaded = true;
            LanguageChanged();
        }
    }

    public static void SendLanguageDataServerOp(ServerOperationItemModel sop)
    {
        LoadLanguage(OpSerializer<LanguageData>.Deserialize(sop.data));
    }

    private static bool TryGetString(int languageId, int id, out string text)
    {
        Dictionary<int, string> table;
        text = null;
        return loadedLanguages.TryGetValue(languageId, out table) && table.TryGetValue(id, out text) && text != null;
    }

    /// <summary>
    /// Asks the server for a language's strings once, taking its reply from then on. Nothing is
    /// sent before the game operations manager runs; the next lookup asks again.
    /// </summary>
    public static void RequestLanguage(int languageId)
    {
        if (loadedLanguages.ContainsKey(languageId) || requestedLanguages.Contains(languageId) || GameOperationsManager.singleton == null)
        {
            return;
        }

        if (!handlerRegistered)
        {
            GameOperations.RegisterOpHandler(GameServerOps.SendLanguageData, SendLanguageDataServerOp);
            handlerRegistered = true;
        }

        var op = new ClientOperationItem {
            op = GameClientOps.RequestLanguageData,
            data = OpSerializer<int>.Serialize(languageId),
            priority = GameOpPriorities.High
        };

        // EnqueueClient answers false for a High op it has queued, so its answer is not asked.
        GameOperationsManager.EnqueueClient(op);
        requestedLanguages.Add(languageId);
    }

    /// <summary>
    /// Rewrites every kept text whose owner still exists, then tells the listeners.
    /// </summary>
    private static void LanguageChanged()
    {
        foreach (var entry in new List<KeyValuePair<LocalizedText, Action>>(textActions))
        {
            if (entry.Key == null)
            {
                textActions.Remove(entry.Key);
                continue;
            }
            entry.Value();
        }

        var handler = OnLanguageChanged;
        if (handler != null)
        {
            handler();
        }
    }
}
