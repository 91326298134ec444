using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Runs one battle: builds a CharacterManager for every character of both accounts, loads the
/// scene, then plays rounds. A round belongs to one account; it gets AP, uses abilities until it
/// ends the round, and the other account's round follows. The battle ends when an account has no
/// living character or forfeits, and the result goes to the server.
/// The subclass named "BattleManager_" + the battle type is the one that runs.
/// </summary>
public class BattleManager : MonoBehaviour
{
    #region Delegates & Events
    public delegate void TargetedAbilityDelegate(CharacterManager target, CharacterManager source, BattleAbility ability);
    public delegate void TargetedAbilityWithValueDelegate(CharacterManager target, CharacterManager source, BattleAbility ability, float value);
    public delegate void TargetedAbilityWithValueRefDelegate(CharacterManager target, CharacterManager source, BattleAbility ability, ref float value);
    public delegate void GlobalAction(CharacterManager character);
    public delegate void GlobalAbilityDelegate(CharacterManager source, BattleAbility ability);
    public delegate void GlobalAbilityWithValueDelegate(CharacterManager target, BattleAbility ability, float value);
    public delegate void GlobalAbilityWithValueRefDelegate(CharacterManager target, BattleAbility ability, ref float value);

    public event Action OnBattleLoaded;
    public event Action OnBattleStartIn;
    public event Action OnBattleStartOut;
    public event Action OnBattleEndIn;
    public event Action OnBattleEndOut;
    public event Action OnStopShotClock;

    /// The int is the account whose round it is.
    public event Action<int> OnRoundStartIn;
    public event Action<int> OnRoundStartOut;
    public event Action<int> OnRoundEndIn;
    public event Action<int> OnRoundEndOut;
    public event Action<int> OnCharacterNext;
    public event Action<int> OnAPModified;
    public event Action<int> OnShotClockTick;
    public event Action<int> OnStartShotClock;

    public event GlobalAction OnCharacterDefeated;
    public event GlobalAction OnClientCharacterDefeated;
    public event GlobalAction OnCharacterSelected;
    public event GlobalAction OnCharacterReanimated;

    public event GlobalAbilityDelegate OnAbilityClicked;
    public event GlobalAbilityDelegate OnAbilitySelected;
    public event GlobalAbilityDelegate OnAbilityConfirmed;
    public event GlobalAbilityDelegate OnAbilityCanceled;
    public event GlobalAbilityDelegate OnAbilityPreLogic;
    public event GlobalAbilityDelegate OnAbilityActivated;
    public event GlobalAbilityDelegate OnAbilityPostLogic;
    public event GlobalAbilityDelegate OnAbilityComplete;
    public event GlobalAbilityDelegate OnCinematicAbilityActivate;
    public event GlobalAbilityDelegate OnAbilityAnimationComplete;
    public event GlobalAbilityDelegate OnCharacterArriveBack;

    public event TargetedAbilityDelegate OnTargetedAbilityPreLogic;
    public event TargetedAbilityDelegate OnTargetedAbilityActivated;
    public event TargetedAbilityDelegate OnVisualImpact;

    public event TargetedAbilityWithValueRefDelegate OnTargetedDamageAllocation;
    public event TargetedAbilityWithValueRefDelegate OnTargetedHealAllocation;
    public event TargetedAbilityWithValueDelegate OnTargetedDamageApplied;
    public event GlobalAbilityWithValueRefDelegate OnDamageAllocation;
    public event GlobalAbilityWithValueRefDelegate OnHealAllocation;
    public event GlobalAbilityWithValueDelegate OnDamageApplied;

    public event Action<CharacterManager, StatusEffect> OnStatusEffectAdded;
    #endregion

    #region Static Variables
    private static BattleManager _instance;

    /// <summary>
    /// Every roll that compares a random value with a chance succeeds while this is set (console
    /// command "nochance").
    /// </summary>
    public static bool NoChance;

    /// <summary>
    /// The other players of a shared battle, by account id, as the server last reported them.
    /// </summary>
    public static Dictionary<int, RemoteAccountStatusModel> RemoteAccountData = new Dictionary<int, RemoteAccountStatusModel>();

    /// Time until which battle processing waits (see DelayProcessing).
    private static float processingDelayedUntil;
    #endregion

    #region Public Variables
    public List<CharacterManager> CharacterManagers = new List<CharacterManager>();
    public BattleDataModel CachedBattleData;

    /// <summary>
    /// The battle's one random source. It is seeded from the battle guid, so every client of the
    /// same battle draws the same sequence.
    /// </summary>
    public System.Random Rng = new System.Random();

    public int StartingAP = 0;
    public int APPerRound = 1;
    public int APLimit = 10;

    /// AP granted at the start of the current round.
    public int TotalAP;

    public int RoundNumber;
    public int CurrentTeamID;
    public BattleAccountModel ActiveTeam;
    public bool InProgress;
    public bool PlayerForfeited;
    public bool OpponentForfeited;
    public DateTime BattleStartTime;

    public CharacterManager Targeted;
    public CharacterManager Caster;
    public bool Targeting;
    public TargetingRestrictions targetingRestriction;
    public TargetingMethods selectedAbilityTM;
    public BattleAbility CurrentAbility;

    /// Battle boost abilities by account id; an entry is removed once its boost is used.
    public Dictionary<int, BattleAbility> BattleBoosts = new Dictionary<int, BattleAbility>();
    public CharacterManager Player_BattleBoostCharacter;
    public CharacterManager Opponent_BattleBoostCharacter;

    public Queue<CinematicAbility> QueuedAbilities = new Queue<CinematicAbility>();
    public bool AbilityAnimating;

    /// Character ids whose death was swapped onto another character, by account id.
    public Dictionary<int, List<int>> swappedDeaths = new Dictionary<int, List<int>>();

    /// Characters of each team by their position index.
    public Dictionary<int, Dictionary<int, CharacterManager>> CharacterPositionsIndex = new Dictionary<int, Dictionary<int, CharacterManager>>();

    public List<MecanimEventData> characterEventDataNodes = new List<MecanimEventData>();
    public Recycler battleLootBags;
    public GameObject environment;

    public int healthChangeID;
    public int GoldLooted;
    public bool isSandboxBattle;

    public bool BattleHUDInited;
    public bool BattleHUDInitialized;
    public bool AllClientsReady;
    public bool OpponentBattleAbilityAnimationCompleted;
    #endregion

    #region Private Variables
    private int _ap;

    /// <summary>
    /// Where the current round is: its start is announced, then the account plays, then its end
    /// is announced, then it is over. Each step happens once per round.
    /// </summary>
    private enum RoundPhases { Starting, Playing, Ending, Ended }
    private RoundPhases roundPhase = RoundPhases.Ended;
    private int firstTeamId;

    /// An AI move has been asked for and the caster is not back yet.
    private bool aiTurnPending;

    /// Each start or stop of the shot clock makes the count in progress stale.
    private int shotClockCount;
    private bool shotClockRunning;
    #endregion

    #region Properties
    /// <summary>
    /// The manager of the current battle; null while there is none.
    /// </summary>
    public static BattleManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The manager for a battle being started: the current one, or else a new one on a new
    /// "BattleManager" object, of the subclass for the current battle's type when one is known.
    /// </summary>
    public static BattleManager Create()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("BattleManager");
            _instance = (BattleManager)go.AddComponent(GetManagerType(BattleSystem.CurrentBattle == null ? null : BattleSystem.CurrentBattle.BattleData));
        }
        return _instance;
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Setting AP reports the new value to the listeners.
    /// </summary>
    public int AP
    {
        get { return _ap; }
        set
        {
            _ap = value;
            OnAPModified?.Invoke(_ap);
            BattleEvents.APModified(_ap);
        }
    }

    public int ActiveTeamId
    {
        get { return CurrentTeamID; }
    }

    /// The local player's account in this battle.
    public BattleAccountModel Player
    {
        get { return CachedBattleData.GetPlayerAccount(); }
    }

    public bool SuddenDeath
    {
        get { return CachedBattleData != null && GetSuddenDeathMultiplier(RoundNumber, CachedBattleData.BattleType) > 1f; }
    }
    #endregion

    #region Virtual Hooks
    /// <summary>
    /// Called when battle has been loaded but accounts have not been processed.
    /// </summary>
    protected virtual void OnInit()
    {
    }

    /// <summary>
    /// Called when battle has been activated for the first time.
    /// </summary>
    protected virtual void OnBattleActivated()
    {
    }

    /// <summary>
    /// Called when battle has been unloaded.
    /// </summary>
    protected virtual void OnUnload()
    {
    }

    /// <summary>
    /// Called when a remote account's data has been updated.
    /// </summary>
    protected virtual void OnRemoteAccountDataUpdated(RemoteAccountStatusModel data)
    {
    }
    #endregion

    #region Setup
    static Type GetManagerType(BattleDataModel data)
    {
        Type type = data == null ? null : Type.GetType("BattleManager_" + data.BattleType);
        return type != null && typeof(BattleManager).IsAssignableFrom(type) ? type : typeof(BattleManager_None);
    }

    /// <summary>
    /// Starts the battle stored under this id in BattleSystem. If this manager is not of the
    /// battle type's subclass, one of that subclass takes over on the same object.
    /// </summary>
    public void Init(Guid battleId)
    {
        BattleDataModel data = BattleSystem.GetBattleData(battleId);
        if (data == null)
        {
            Debug.LogError("BattleManager.Init: no battle data for " + battleId);
            return;
        }

        Type type = GetManagerType(data);
        if (GetType() != type)
        {
            BattleManager manager = (BattleManager)gameObject.AddComponent(type);
            _instance = manager;
            Destroy(this);
            manager.Init(battleId);
            return;
        }

        CachedBattleData = data;
        Rng = new System.Random(data.BattleGuid.GetHashCode());
        isSandboxBattle = data.BattleType == BattleTypes.Sandbox;
        StartingAP = data.StartingAP;
        APPerRound = data.APPerRound;
        APLimit = data.APLimit;

        BattleEvents.OnAllAssetsLoaded += AllAssetsLoaded;
        BattleEvents.OnRemotePlayerDataUpdated += RemotePlayerDataUpdated;

        foreach (BattleAccountModel account in new[] { data.Player1, data.Player2 })
        {
            if (account == null || account.Team == null)
            {
                continue;
            }

            if (account.IsBot)
            {
                SetBotModeForAccount(account.ID, true);
            }

            // A team fields at most MaximumActiveCharacters (0: all); the rest wait their turn (see
            // LoadHordeCharacters).
            int fielded = account.Team.MaximumActiveCharacters > 0 ? account.Team.MaximumActiveCharacters : account.Team.Characters.Count;
            foreach (BattleCharacterModel character in account.Team.Characters.Take(fielded))
            {
                AddCharacter(account, character);
            }
            AddBattleBoost(account);
        }

        OnInit();

        BattleSceneLoader.Init(data);
    }

    /// <summary>
    /// Characters of both teams share this object, which is where abilities look for all
    /// fighters. Missing battle ids are filled in so each character can be found by them.
    /// </summary>
    CharacterManager AddCharacter(BattleAccountModel account, BattleCharacterModel character)
    {
        if (character.BattleCharacterGuid == Guid.Empty)
        {
            character.BattleCharacterGuid = Guid.NewGuid();
        }
        if (character.BattleCharacterID < 0)
        {
            character.BattleCharacterID = account.Team.Characters.IndexOf(character);
        }
        if (character.Health <= 0)
        {
            character.Health = Mathf.CeilToInt(character.Defense);
        }

        character.IsActive = true;

        CharacterManager cm = gameObject.AddComponent<CharacterManager>();
        cm.CachedAccount = account;
        cm.CachedTeam = account.Team;
        cm.CachedCharacter = character;
        cm.Init();
        CharacterManagers.Add(cm);

        InitializeTeamIndex(account.ID);
        CharacterPositionsIndex[account.ID][account.Team.Characters.IndexOf(character)] = cm;

        BattleEvents.CharacterAddedToTeam(cm);
        return cm;
    }

    /// <summary>
    /// The account's battle boost: its ability, cast by a boost character that stands for the team
    /// (with the stats of its first character) and cannot be targeted. It can be cast once.
    /// </summary>
    void AddBattleBoost(BattleAccountModel account)
    {
        if (account.BattleBoostID <= 0 || account.Team.Characters.Count == 0 || GameMetadata.BattleBoosts == null || !GameMetadata.BattleBoosts.ContainsKey(account.BattleBoostID))
        {
            return;
        }
        BattleBoost boost = GameMetadata.BattleBoosts[account.BattleBoostID];
        if (!GameMetadata.Abilities.ContainsKey(boost.AbilityID))
        {
            return;
        }

        CharacterManager cm = gameObject.AddComponent<CharacterManager>();
        cm.isBattleBoostCharacter = true;
        cm.CachedAccount = account;
        cm.CachedTeam = account.Team;
        cm.CachedCharacter = account.Team.Characters[0].Duplicate();
        cm.InitBattleBoostCharacter();

        BattleAbility ability = gameObject.AddComponent<BattleAbility>();
        ability.Source = cm;
        ability.AbilityRef = GameMetadata.Abilities[boost.AbilityID];
        ability.isBattleBoost = true;
        ability.APCost = boost.APCost;
        ability.Init();

        BattleBoosts[account.ID] = ability;
        if (account.ID == Account.AccountID)
        {
            Player_BattleBoostCharacter = cm;
        }
        else
        {
            Opponent_BattleBoostCharacter = cm;
        }
    }

    public void InitializeTeamIndex(int teamId)
    {
        if (!CharacterPositionsIndex.ContainsKey(teamId))
        {
            CharacterPositionsIndex.Add(teamId, new Dictionary<int, CharacterManager>());
        }
    }

    /// <summary>
    /// Turns the bot on or off for an account: a bot account's abilities are chosen by its AI.
    /// </summary>
    public static void SetBotModeForAccount(int accountId, bool isActive)
    {
        BattleManager bm = Instance;
        AI ai = AI.GetAIForAccount(accountId);
        AI_Simple simple = accountId == Account.AccountID ? null : bm.GetComponent<AI_Simple>();

        if (!isActive)
        {
            if (ai != null)
            {
                Destroy(ai);
            }
            if (simple != null)
            {
                Destroy(simple);
            }
            return;
        }

        if (ai != null || simple != null)
        {
            return;
        }

        // AI_Simple plays only the opponent's side; the other AIs play any account.
        BattleAccountModel account = bm.CachedBattleData.GetAccountModel(accountId);
        AITypes type = account == null ? AITypes.Smart : account.AIType;
        if (type == AITypes.Simple && accountId != Account.AccountID)
        {
            bm.gameObject.AddComponent<AI_Simple>().Init();
        }
        else
        {
            ai = type == AITypes.Tutorial ? bm.gameObject.AddComponent<AI_Tutorial>() : bm.gameObject.AddComponent<AI_Smart>();
            ai.Init(account);
        }
    }

    /// <summary>
    /// The opponent is played on another client when it is not a bot; its moves then come from
    /// the server and round ends go through it.
    /// </summary>
    bool HasRemoteOpponent
    {
        get
        {
            BattleAccountModel opponent = CachedBattleData.GetOpponentAccount();
            return opponent != null && !opponent.IsBot;
        }
    }
    #endregion

    #region Loading
    /// <summary>
    /// Makes the character's world object from its prefab, or a blank object when the prefab is
    /// missing, and puts it in its slot on its team's side.
    /// </summary>
    public static void LoadCharacter(CharacterManager cm, bool reload = false)
    {
        if (cm == null || cm.CachedCharacter == null)
        {
            return;
        }

        BattleCharacterModel bc = cm.CachedCharacter;
        string path = "Character_" + bc.CharacterID;
        GameObject prefab = null;
        if (GameMetadata.Characters != null && GameMetadata.Characters.ContainsKey(bc.CharacterID))
        {
            Character gc = GameMetadata.Characters[bc.CharacterID];
            if (GameMetadata.Assets != null && GameMetadata.Assets.ContainsKey(gc.AssetBundleID))
            {
                string file = GameMetadata.Assets[gc.AssetBundleID].Filename.Split('.')[0];
                int skin = bc.ActiveSkinPackage > 0 ? bc.ActiveSkinPackage : 1;
                path = string.Format("Asset Bundles/Characters/{0}/prefabs/{1}/{2}e{3}_{1}", file.ToUpper(), skin, file, bc.Evolution);
                prefab = Resources.Load(path) as GameObject;
            }
        }

        GameObject wo = prefab != null ? Instantiate(prefab) : new GameObject(path);
        GameObject old = cm.WorldObject;
        cm.WorldObject = wo;
        if (old != null && old != wo)
        {
            Destroy(old);
        }
        BattleSceneLoader.AddChild(wo.transform, BattleSceneLoader.BattleObjectTypes.Character);

        // The player's team stands at z = -4 and the opponent's at z = 4, two units apart.
        int slot = cm.CachedTeam.Characters.IndexOf(bc);
        bool isPlayer = cm.CachedAccount.ID == Account.AccountID;
        wo.transform.position = new Vector3((slot - 1) * 2f, 0f, isPlayer ? -4f : 4f);
        wo.transform.rotation = Quaternion.Euler(0f, isPlayer ? 0f : 180f, 0f);
        cm.StartingPosition = wo.transform.position;
        cm.StartingRotation = wo.transform.rotation.eulerAngles;

        cm._Selector = wo.GetComponent<CharacterSelector>();
        if (cm._Selector == null)
        {
            cm._Selector = wo.AddComponent<CharacterSelector>();
        }
        cm._Clickable = wo.GetComponentInChildren<ClickableCharacter>();
        if (cm._Clickable == null)
        {
            cm._Clickable = wo.AddComponent<ClickableCharacter>();
        }
        // A touch (ClickableCharacter) finds the character through the CinematicAbility on its world object; the
        // cinematics themselves are not played here (AbilityPostLogic finishes an ability without one).
        CinematicAbility cinematic = wo.GetComponent<CinematicAbility>();
        if (cinematic != null)
        {
            cinematic.Source = cm;
        }

        BattleEvents.CharacterLoaded(cm);
    }

    /// <summary>
    /// Loads an effect prefab from "Cinematic/Prefabs/" by name (see the GameObject overload).
    /// </summary>
    public static GameObject LoadFX(string fxName, GameObject target, string boneName, string soundEvent = "", bool parented = false)
    {
        GameObject prefab = Resources.Load("Cinematic/Prefabs/" + fxName, typeof(GameObject)) as GameObject;
        return LoadFX(prefab, target, boneName, soundEvent, parented);
    }

    /// <summary>
    /// Places the effect at a world position instead of on a character.
    /// </summary>
    public static GameObject LoadFX(string fxName, GameObject target, string boneName, Vector3 position)
    {
        GameObject fx = LoadFX(fxName, target, boneName);
        if (fx != null)
        {
            fx.transform.position = position;
        }
        return fx;
    }

    /// <summary>
    /// The same at the target's bone of that name (the target itself when it has none).
    /// </summary>
    public static GameObject LoadFX(GameObject prefab, GameObject target, string boneName, string soundEvent = "", bool parented = false)
    {
        if (prefab == null)
        {
            return null;
        }

        Transform bone = target == null ? null : target.transform;
        if (target != null && !string.IsNullOrEmpty(boneName))
        {
            foreach (Transform t in target.GetComponentsInChildren<Transform>())
            {
                if (t.name == boneName)
                {
                    bone = t;
                    break;
                }
            }
        }

        return LoadFX(prefab, target, bone, soundEvent, parented);
    }

    /// <summary>
    /// Makes a copy of the prefab at the bone (or the target when there is none), parented to it
    /// when asked, and plays the sound event. Returns null without a prefab.
    /// </summary>
    public static GameObject LoadFX(GameObject prefab, GameObject target, Transform bone, string soundEvent = "", bool parented = false)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject fx = LoadFXNew(prefab, bone != null ? bone : (target == null ? null : target.transform), Vector3.zero, parented);
        if (!string.IsNullOrEmpty(soundEvent))
        {
            SoundManager.ExecuteSoundEvent(soundEvent);
        }
        return fx;
    }

    /// <summary>
    /// Makes a copy of the prefab at the bone plus the offset; unparented copies go under the
    /// battle's effects container.
    /// </summary>
    public static GameObject LoadFXNew(GameObject prefab, Transform bone, Vector3 offset, bool parented = false)
    {
        if (prefab == null)
        {
            return null;
        }

        Vector3 position = (bone == null ? Vector3.zero : bone.position) + offset;
        GameObject fx = Instantiate(prefab, position, bone == null ? Quaternion.identity : bone.rotation);
        if (parented && bone != null)
        {
            fx.transform.SetParent(bone);
        }
        else
        {
            BattleSceneLoader.AddChild(fx.transform, BattleSceneLoader.BattleObjectTypes.Effects);
        }
        return fx;
    }

    /// <summary>
    /// The character's animation particles come with its prefab here; nothing is loaded ahead.
    /// </summary>
    public void PreloadAbilityParticles(CharacterManager cm, object entry, AnimController animNode, object animationName, int stateHash)
    {
    }

    public void PreloadBQAnimationEventParticles(CharacterManager cm, object entry, AnimController animNode, BQAnimationEvent.BQAnimationNames animationName, int stateHash)
    {
    }

    /// <summary>
    /// The scene and every character are loaded: the server is told, and the battle starts once
    /// the HUD is up.
    /// </summary>
    void AllAssetsLoaded()
    {
        BattleEvents.OnAllAssetsLoaded -= AllAssetsLoaded;
        environment = BattleSceneLoader.GetEnvironmentObject();
        GameOperations.ClientAssetLoadCompleted();

        OnBattleLoaded?.Invoke();
        BattleEvents.BattleLoaded();

        StartCoroutine(BattleStartIn_Sequence());
    }

    /// <summary>
    /// Shows the HUD and waits for it to report ready (and, against a remote player, for the
    /// server to report every client loaded), then starts the battle and its first round.
    /// </summary>
    IEnumerator BattleStartIn_Sequence()
    {
        APBattleHUD.Show();

        while (!BattleHUDInited || (HasRemoteOpponent && !AllClientsReady))
        {
            yield return null;
        }

        InProgress = true;
        BattleStartTime = ServerTime.Now;
        if (BattleSystem.CurrentBattle != null)
        {
            BattleSystem.CurrentBattle.BattleStarted = true;
        }

        OnBattleStartIn?.Invoke();
        OnBattleActivated();
        BattleEvents.BattleStartIn();

        OnBattleStartOut?.Invoke();

        // The battle data names the account that begins; otherwise Player1 does.
        firstTeamId = CachedBattleData.GetAccountModel(CachedBattleData.ActiveTeamId) != null ? CachedBattleData.ActiveTeamId : CachedBattleData.Player1.ID;
        StartRound(firstTeamId);
    }
    #endregion

    #region Rounds & Turns
    /// <summary>
    /// Starts the account's round; the round of the account that began the battle opens a new
    /// round number. The account gets StartingAP plus APPerRound for each round so far, at most
    /// APLimit (0 = no limit), and each of its abilities may be cast once again.
    /// </summary>
    void StartRound(int teamId)
    {
        if (!InProgress)
        {
            return;
        }

        roundPhase = RoundPhases.Starting;
        aiTurnPending = false;
        CurrentTeamID = teamId;
        ActiveTeam = CachedBattleData.GetAccountModel(teamId);
        if (teamId == firstTeamId)
        {
            RoundNumber++;
        }
        CachedBattleData.ActiveTeamId = teamId;
        CachedBattleData.CurrentRoundNumber = RoundNumber;

        int ap = StartingAP + APPerRound * RoundNumber;
        AP = APLimit > 0 ? Mathf.Min(ap, APLimit) : ap;
        TotalAP = AP;

        foreach (CharacterManager cm in CharacterManagers)
        {
            if (cm.CachedAccount.ID == teamId)
            {
                foreach (BattleAbility ability in cm.AllAbilities)
                {
                    ability.CastThisRound = false;
                    ability.MaximumActivationsThisRound = 0;
                }
            }
        }

        Targeted = null;
        Caster = null;
        Targeting = false;
        CurrentAbility = null;

        // The HUD draws the round's abilities and calls RoundStartOut once its banner is done.
        OnRoundStartIn?.Invoke(teamId);
        BattleEvents.RoundStartIn(teamId);
    }

    /// <summary>
    /// The round banner is done: the active account may act (BattleEvents.RoundStartOut begins
    /// its first turn).
    /// </summary>
    public void RoundStartOut()
    {
        if (!InProgress || roundPhase != RoundPhases.Starting)
        {
            return;
        }
        roundPhase = RoundPhases.Playing;
        if (CurrentTeamID == Account.AccountID)
        {
            // The player's characters take touches again (the HUD turned them off as the last round ended).
            ClickableCharacter.ClickAllOn();
        }

        OnRoundStartOut?.Invoke(CurrentTeamID);
        BattleEvents.RoundStartOut(CurrentTeamID);
    }

    /// <summary>
    /// A turn is one ability use. A bot account's AI (not AI_Simple, which acts on the round and
    /// character events) picks its move; until the caster is back, a repeated call asks for none.
    /// </summary>
    public static void BeginTurn()
    {
        BattleManager bm = Instance;
        if (!bm.InProgress || bm.roundPhase != RoundPhases.Playing)
        {
            return;
        }

        BattleEvents.TurnStartIn();
        BattleEvents.TurnStartOut();
        bm.StartShotClock();

        AI ai = AI.GetAIForAccount(bm.CurrentTeamID);
        if (ai != null && !bm.aiTurnPending)
        {
            bm.aiTurnPending = true;
            bm.StartCoroutine(bm.AITurn(ai));
        }
    }

    /// <summary>
    /// In a battle with a shot clock, each turn has 30 s in the first two rounds and then 15 s
    /// plus one per living member of the team. When the local player's time runs out, the round
    /// ends.
    /// </summary>
    void StartShotClock()
    {
        if (!CachedBattleData.HasShotClock || shotClockRunning)
        {
            return;
        }
        shotClockRunning = true;
        Shotclock.Init(RoundNumber <= 2 ? 30 : 15 + ActiveTeam.Team.GetLivingMembers());
        StartCoroutine(RunShotClock(++shotClockCount, Shotclock.Instance.CountMax));
    }

    IEnumerator RunShotClock(int count, int seconds)
    {
        OnStartShotClock?.Invoke(seconds);
        for (int left = seconds; left > 0; left--)
        {
            OnShotClockTick?.Invoke(left);
            yield return new WaitForSeconds(1f);
            if (count != shotClockCount)
            {
                yield break;
            }
        }
        StopShotClock();
        if (CurrentTeamID == Account.AccountID)
        {
            RequestEndRound();
        }
    }

    /// <summary>
    /// The turn's move is made or the round ends.
    /// </summary>
    void StopShotClock()
    {
        if (!shotClockRunning)
        {
            return;
        }
        shotClockRunning = false;
        shotClockCount++;
        Shotclock.StopTimer();
        OnStopShotClock?.Invoke();
    }

    IEnumerator AITurn(AI ai)
    {
        yield return new WaitForSeconds(0.25f);
        while (IsWaitingOnProcessing(false))
        {
            yield return null;
        }
        if (ai == null || !InProgress || roundPhase != RoundPhases.Playing || ai.TeamId != CurrentTeamID)
        {
            aiTurnPending = false;
        }
        else
        {
            ai.BuildOptions();
            ai.ProcessOptions();
            ai.PerformLogic();
        }
    }

    /// <summary>
    /// The caster is back after its ability: the battle may be over; otherwise the same account
    /// takes its next turn, or its round ends when none of its characters can cast anything more.
    /// </summary>
    public static void EndTurn()
    {
        BattleManager bm = Instance;
        if (!bm.InProgress || bm.roundPhase != RoundPhases.Playing)
        {
            return;
        }

        bm.aiTurnPending = false;
        BattleEvents.TurnEndIn();
        BattleEvents.TurnEndOut();

        if (bm.CheckBattleEnd())
        {
            return;
        }

        bool canCast = bm.CharacterManagers.Any(cm => cm.CachedAccount.ID == bm.CurrentTeamID && cm.CanCastAbility());
        if (!canCast)
        {
            RequestEndRound();
            return;
        }

        bm.OnCharacterNext?.Invoke(bm.CurrentTeamID);
        BeginTurn();
    }

    /// <summary>
    /// Ends the active account's round (end-turn button, AI). Against a remote player the server
    /// is asked and its EndRound reply ends it on both clients.
    /// </summary>
    public static void RequestEndRound()
    {
        BattleManager bm = Instance;
        if (!bm.InProgress || bm.roundPhase != RoundPhases.Playing)
        {
            return;
        }

        if (bm.HasRemoteOpponent)
        {
            // The remote player's round ends when its own client asks.
            if (bm.CurrentTeamID == Account.AccountID)
            {
                GameOperations.RequestEndRound();
            }
        }
        else
        {
            EndRound();
        }
    }

    /// <summary>
    /// Ends the active account's round once; RoundEndOut follows after the HUD's clean-up.
    /// </summary>
    public static void EndRound()
    {
        if (_instance == null)
        {
            return;
        }

        BattleManager bm = _instance;
        if (!bm.InProgress || bm.roundPhase != RoundPhases.Playing)
        {
            return;
        }

        bm.roundPhase = RoundPhases.Ending;
        bm.StopShotClock();
        int teamId = bm.CurrentTeamID;
        // The HUD calls RoundEndOut after its clean-up.
        bm.OnRoundEndIn?.Invoke(teamId);
        BattleEvents.RoundEndIn(teamId);
    }

    /// <summary>
    /// Timed effects count down here. Unless the battle is over, the other account's round
    /// starts.
    /// </summary>
    public void RoundEndOut(int teamId)
    {
        if (!InProgress || roundPhase != RoundPhases.Ending)
        {
            return;
        }
        roundPhase = RoundPhases.Ended;

        OnRoundEndOut?.Invoke(teamId);
        BattleEvents.RoundEndOut(teamId);

        if (CheckBattleEnd())
        {
            return;
        }

        BattleAccountModel next = teamId == CachedBattleData.Player1.ID ? CachedBattleData.Player2 : CachedBattleData.Player1;
        StartRound(next.ID);
    }

    /// <summary>
    /// The server's start of a round: when this client still waits for the end of the last one,
    /// that round ends and the next account's round starts; otherwise it has started already.
    /// </summary>
    public static void BeginRound(int roundCount)
    {
        BattleManager bm = Instance;
        bm.RoundEndOut(bm.CurrentTeamID);
    }

    /// <summary>
    /// Starts the account's round after the given number of rounds.
    /// </summary>
    public static void BeginRound(int teamId, int roundNumber)
    {
        BattleManager bm = Instance;
        bm.RoundNumber = teamId == bm.firstTeamId ? roundNumber : roundNumber + 1;
        bm.StartRound(teamId);
    }

    /// <summary>
    /// Sudden death: from round 10 on, damage is doubled (CharacterManager.ApplyDamage and poison
    /// double it while SuddenDeath holds; the HUD shows the multiplier, "^200%"). Tutorial, horde and
    /// boss battles, whose HUD shows no round count, have none.
    /// </summary>
    public static float GetSuddenDeathMultiplier(int roundNumber, BattleTypes battleType)
    {
        // The files name no round: 10 is a plain choice, the round in which AP reaches APLimit.
        bool hasSuddenDeath = battleType != BattleTypes.Tutorial && battleType != BattleTypes.HordeEncounter && battleType != BattleTypes.BossEncounter;
        return hasSuddenDeath && roundNumber >= 10 ? 2f : 1f;
    }

    /// <summary>
    /// Holds battle processing (AI moves, queued work) for the given seconds.
    /// </summary>
    public static void DelayProcessing(float seconds)
    {
        processingDelayedUntil = Mathf.Max(processingDelayedUntil, Time.time + seconds);
    }

    /// <summary>
    /// True while a delay runs or, when includeAnimations is set, while an ability animates.
    /// </summary>
    public static bool IsWaitingOnProcessing(bool includeAnimations)
    {
        if (Time.time < processingDelayedUntil)
        {
            return true;
        }
        return includeAnimations && _instance != null && _instance.AbilityAnimating;
    }
    #endregion

    #region End Of Battle
    /// <summary>
    /// Ends the battle when an account has no living character: the local player wins when the
    /// opponent's team is down and its own is not.
    /// </summary>
    bool CheckBattleEnd()
    {
        if (!InProgress)
        {
            return true;
        }

        LoadHordeCharacters();
        BattleAccountModel player = CachedBattleData.GetPlayerAccount();
        BattleAccountModel opponent = CachedBattleData.GetOpponentAccount();
        bool playerDown = !IsAlive(player);
        bool opponentDown = !IsAlive(opponent);
        if (!playerDown && !opponentDown)
        {
            return false;
        }

        EndBattle(!playerDown);
        return true;
    }

    /// <summary>
    /// A horde team has more characters than it may field at once. When a turn or round ends, each
    /// of its fallen fighters is replaced by the next waiting character of its list (one never
    /// brought in nor defeated), loaded into the scene; HordeCounter, the characters still to come,
    /// drops by one for each. So the team is beaten only once its horde is exhausted.
    /// </summary>
    void LoadHordeCharacters()
    {
        foreach (BattleAccountModel account in new[] { CachedBattleData.Player1, CachedBattleData.Player2 })
        {
            BattleCharacterModel next;
            while (account != null && account.Team != null
                && CharacterManagers.Count(cm => cm.CachedAccount.ID == account.ID && !cm.isDead) < account.Team.MaximumActiveCharacters
                && (next = account.Team.Characters.FirstOrDefault(c => !c.IsActive && !c.DefeatedThisBattle)) != null)
            {
                account.Team.HordeCounter = Mathf.Max(0, account.Team.HordeCounter - 1);
                CharacterManager cm = AddCharacter(account, next);
                LoadCharacter(cm);
                BattleEvents.HordeCharacterLoaded(cm);
            }
        }
    }

    bool IsAlive(BattleAccountModel account)
    {
        return account != null && CharacterManagers.Any(cm => cm.CachedAccount.ID == account.ID && !cm.isDead && cm.Defense > 0);
    }

    public bool IsDeadPersonOnTeam(int teamId)
    {
        return CharacterManagers.Any(cm => cm.CachedAccount.ID == teamId && cm.isDead);
    }

    /// <summary>
    /// Stops the battle, records the result and sends it to the server, which answers with the
    /// battle's results for the results screen.
    /// </summary>
    void EndBattle(bool victory)
    {
        if (!InProgress)
        {
            return;
        }

        InProgress = false;
        if (BattleSystem.CurrentBattle != null)
        {
            BattleSystem.CurrentBattle.BattleEnded = true;
        }

        OnBattleEndIn?.Invoke();
        BattleEvents.BattleEndIn();

        BattleAccountModel player = CachedBattleData.GetPlayerAccount();
        BattleResultsModel results = new BattleResultsModel();
        results.BattleGuid = CachedBattleData.BattleGuid;
        results.Victory = victory;
        results.MissionID = CachedBattleData.MissionID;
        results.Difficulty = CachedBattleData.Difficulty;
        results.Rounds = RoundNumber;
        results.PlayerBoostConsumed = player != null && player.BattleBoostConsumed;
        foreach (CharacterManager cm in CharacterManagers)
        {
            if (player != null && cm.CachedAccount.ID == player.ID && cm.isDead)
            {
                results.PlayerLosses.Add(cm.CachedCharacter.CharacterID);
            }
        }

        if (BattleSystem.CurrentBattle != null)
        {
            BattleSystem.CurrentBattle.BattleResults = results;
        }
        BattleSystem.LogBattleResults(results.BattleGuid, results);
        GameOperations.RequestSendBattleResults(results);

        OnBattleEndOut?.Invoke();
        BattleEvents.BattleEndOut();
    }

    /// <summary>
    /// The local player gives up: the server is told and the battle is lost.
    /// </summary>
    public void Forfeit()
    {
        if (!InProgress)
        {
            return;
        }

        PlayerForfeited = true;
        GameOperations.RequestForfeitMatch();
        BattleEvents.Forfeit();
        EndBattle(false);
    }

    /// <summary>
    /// The opponent gave up (server op), so the battle is won.
    /// </summary>
    public void RemoteForfeit()
    {
        if (!InProgress || PlayerForfeited)
        {
            return;
        }

        OpponentForfeited = true;
        BattleEvents.Forfeit();
        EndBattle(true);
    }

    /// <summary>
    /// Leaves the battle: the HUD is closed and everything the battle loaded is removed.
    /// </summary>
    public void OnClose()
    {
        foreach (KeyValuePair<int, iManager> ui in iManager.ActiveUIs.ToList())
        {
            if (ui.Value != null && ui.Value == APBattleHUD.instance)
            {
                iManager.RemoveUI(ui.Key);
            }
        }
        Unload();
    }

    public static void Unload()
    {
        if (_instance == null)
        {
            return;
        }

        BattleManager bm = _instance;
        _instance = null;
        bm.InProgress = false;
        BattleEvents.OnAllAssetsLoaded -= bm.AllAssetsLoaded;
        BattleEvents.OnRemotePlayerDataUpdated -= bm.RemotePlayerDataUpdated;
        bm.OnUnload();

        foreach (CharacterManager cm in bm.CharacterManagers)
        {
            if (cm == null)
            {
                continue;
            }
            cm.OnCleanup();
            cm.Clean();
            BattleEvents.CharacterUnloaded(cm);
            if (cm.WorldObject != null)
            {
                Destroy(cm.WorldObject);
            }
        }
        bm.CharacterManagers.Clear();
        RemoteAccountData.Clear();
        BattleSystem.CurrentBattle = null;

        // A defeat's slow motion ends with the characters' coroutines, so time is set back here.
        Time.timeScale = 1f;
        BattleSceneLoader.Unload();
        BattleEvents.BattleUnloaded();
        if (bm != null && bm.gameObject != null)
        {
            Destroy(bm.gameObject);
        }
    }

    /// <summary>
    /// Turns off input on every box collider while a dialogue is open.
    /// </summary>
    public void DisableButtons()
    {
        foreach (BoxCollider bc in FindObjectsOfType<BoxCollider>())
        {
            bc.enabled = false;
        }
    }
    #endregion

    #region Lookups & Random
    public static CharacterManager GetCharacterManager(Guid battleCharacterGuid)
    {
        if (_instance == null || battleCharacterGuid == Guid.Empty)
        {
            return null;
        }
        return _instance.CharacterManagers.FirstOrDefault(cm => cm != null && cm.BattleCharacterGuid == battleCharacterGuid);
    }

    public static BattleAbility GetBattleAbility(CharacterManager cm, int abilityId)
    {
        if (cm == null)
        {
            return null;
        }
        return cm.AllAbilities.FirstOrDefault(a => a != null && a.AbilityRef != null && a.AbilityRef.ID == abilityId);
    }

    public static BattleAbility GetBattleBoost(int teamId, int abilityId)
    {
        if (_instance == null || !_instance.BattleBoosts.ContainsKey(teamId))
        {
            return null;
        }
        BattleAbility boost = _instance.BattleBoosts[teamId];
        return boost != null && boost.AbilityRef != null && boost.AbilityRef.ID == abilityId ? boost : null;
    }

    /// <summary>
    /// A value from 0 (inclusive) to 1 (exclusive) from the battle's random source.
    /// </summary>
    public float GetRandomFloat()
    {
        return (float)Rng.NextDouble();
    }

    /// <summary>
    /// Shows the queued health change with this id on whichever character holds it.
    /// </summary>
    public static void FindHealthChange(int id, string icon = "")
    {
        if (_instance == null)
        {
            return;
        }
        foreach (CharacterManager cm in _instance.CharacterManagers.ToList())
        {
            if (cm.ShowHealthChange(id, icon))
            {
                return;
            }
        }
    }
    #endregion

    #region Selection
    public static void SelectCaster(CharacterManager cm)
    {
        if (cm == null)
        {
            return;
        }
        BattleEvents.CasterSelected(cm);
        Instance.CharacterSelected(cm);
    }

    public void CharacterSelected(CharacterManager cm)
    {
        if (cm.CachedAccount.ID == CurrentTeamID && !Targeting)
        {
            Caster = cm;
        }
        OnCharacterSelected?.Invoke(cm);
        BattleEvents.CharacterSelected(cm);
    }

    /// <summary>
    /// Picks the first castable ability of the caster, or of the first active character that can
    /// cast one (the first mission's tutorial does this for the player). Only an ability that the
    /// HUD shows a button for is picked: those before the first passive (the items' follow it).
    /// </summary>
    public void SelectAbility()
    {
        BattleAbility Shown(CharacterManager cm) => cm.CanCastAbility() ? cm.ActiveAbilities.TakeWhile(a => a.AbilityRef.AbilityType != AbilityTypes.Passive).FirstOrDefault(a => a.CanCast()) : null;
        CharacterManager source = Caster != null && Shown(Caster) != null ? Caster : CharacterManagers.FirstOrDefault(cm => cm.CachedAccount.ID == CurrentTeamID && Shown(cm) != null);
        if (source != null)
        {
            BattleAbility ability = Shown(source);
            SelectCaster(source);
            AbilitySelected(source, ability);
        }
    }

    public void AbilityClicked(CharacterManager source, BattleAbility ability)
    {
        OnAbilityClicked?.Invoke(source, ability);
    }

    /// <summary>
    /// The ability waits for its target; the next character tapped becomes Targeted.
    /// </summary>
    public void AbilitySelected(CharacterManager source, BattleAbility ability)
    {
        Caster = source;
        CurrentAbility = ability;
        Targeting = true;
        if (ability != null && ability.AbilityRef != null && ability.AbilityRef.EffectList.Count > 0)
        {
            selectedAbilityTM = ability.AbilityRef.EffectList[0].TargetingMethod;
        }
        OnAbilitySelected?.Invoke(source, ability);
        BattleEvents.AbilitySelected(ability);
    }

    public void AbilityConfirmed(CharacterManager source, BattleAbility ability)
    {
        Targeting = false;
        OnAbilityConfirmed?.Invoke(source, ability);
        BattleEvents.AbilityConfirmed(ability);
    }

    public void AbilityCanceled(CharacterManager source, BattleAbility ability)
    {
        Targeting = false;
        OnAbilityCanceled?.Invoke(source, ability);
    }
    #endregion

    #region Ability Flow
    public void AbilityPreLogic(CharacterManager source, BattleAbility ability)
    {
        OnAbilityPreLogic?.Invoke(source, ability);
        AbilityStarting(null, ability);
    }

    public void TargetedAbilityPreLogic(CharacterManager target, CharacterManager source, BattleAbility ability)
    {
        OnTargetedAbilityPreLogic?.Invoke(target, source, ability);
        AbilityStarting(target, ability);
    }

    /// <summary>
    /// Before the ability's effects run, its use is announced (BattleEvents.AbilityActivated also
    /// reports the local player's uses to the server). A listener may stop the effects that do not
    /// always run.
    /// </summary>
    void AbilityStarting(CharacterManager target, BattleAbility ability)
    {
        StopShotClock();
        bool ignoreEffects = false;
        BattleEvents.AbilityActivated(ability, target, ref ignoreEffects);
        if (ignoreEffects)
        {
            ability.continueExecuting = false;
        }
    }

    public void AbilityActivated(CharacterManager source, BattleAbility ability)
    {
        // The cast ends the targeting, also that of a selection made while it was under way.
        Targeting = false;
        OnAbilityActivated?.Invoke(source, ability);
    }

    public void TargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability)
    {
        Targeting = false;
        OnTargetedAbilityActivated?.Invoke(target, source, ability);
    }

    /// <summary>
    /// An ability used on the other client: the same ability is used here on the same target.
    /// Echoes of the local player's own uses are ignored.
    /// </summary>
    public void RemoteTargetedAbilityActivated(UseBattleAbilityModel model)
    {
        BattleManager bm = _instance;
        if (bm == null || model == null || !bm.InProgress)
        {
            return;
        }

        CharacterManager source = bm.CharacterManagers.FirstOrDefault(cm => cm.CachedAccount.ID != Account.AccountID && cm.CachedCharacter.BattleCharacterID == model.SourceID);
        BattleAbility ability = GetBattleAbility(source, model.AbilityID);
        if (ability == null)
        {
            return;
        }

        CharacterManager target = bm.CharacterManagers.FirstOrDefault(cm => cm.CachedCharacter.BattleCharacterID == model.TargetID && cm.CachedAccount.ID != source.CachedAccount.ID);
        if (target == null)
        {
            target = bm.CharacterManagers.FirstOrDefault(cm => cm.CachedCharacter.BattleCharacterID == model.TargetID);
        }
        bm.Targeted = target;
        ability.Activate();
    }

    /// <summary>
    /// Runs after the ability's logic. Without a cinematic to play it, its effects are shown and
    /// its caster counts as back at once.
    /// </summary>
    public void AbilityPostLogic(CharacterManager source, BattleAbility ability)
    {
        OnAbilityPostLogic?.Invoke(source, ability);
        if (ability != null && ability.CinematicAbilityRef == null)
        {
            StartCoroutine(FinishWithoutCinematic(source, ability));
        }
    }

    IEnumerator FinishWithoutCinematic(CharacterManager source, BattleAbility ability)
    {
        yield return null;
        foreach (BattleAbilityEffect be in ability.BattleAbilityEffects.ToList())
        {
            be.AffectTarget(source, ability);
            foreach (CharacterManager target in be.cachedTargets.ToList())
            {
                VisualImpact(target, source, ability);
            }
        }
        AbilityAnimationComplete(source, ability);
        CharacterArriveBack(source, ability);
    }

    public void AbilityComplete(CharacterManager source, BattleAbility ability)
    {
        OnAbilityComplete?.Invoke(source, ability);
        BattleEvents.AbilityComplete(ability, Targeted, true);
    }

    public void CinematicAbilityActivate(CharacterManager source, BattleAbility ability)
    {
        AbilityAnimating = true;
        OnCinematicAbilityActivate?.Invoke(source, ability);
        BattleEvents.CinematicAbilityActivate(ability);
    }

    public void VisualImpact(CharacterManager target, CharacterManager source, BattleAbility ability)
    {
        OnVisualImpact?.Invoke(target, source, ability);
        BattleEvents.VisualImpact(ability, target);
    }

    /// <summary>
    /// The ability's animation is over; the next queued cinematic, if any, plays.
    /// </summary>
    public void AbilityAnimationComplete(CharacterManager source, BattleAbility ability)
    {
        AbilityAnimating = false;
        OnAbilityAnimationComplete?.Invoke(source, ability);
        BattleEvents.AbilityAnimationComplete(ability);

        if (QueuedAbilities.Count > 0)
        {
            CinematicAbility next = QueuedAbilities.Dequeue();
            if (next != null)
            {
                next.Activate();
            }
        }
    }

    /// <summary>
    /// The server reports every client done animating this ability.
    /// </summary>
    public void AllAbilityAnimationsComplete(int sourceId, int abilityId)
    {
        AbilityAnimating = false;
    }

    public void CharacterArriveBack(CharacterManager source, BattleAbility ability)
    {
        OnCharacterArriveBack?.Invoke(source, ability);
        BattleEvents.CharacterArriveBack(ability);
    }
    #endregion

    #region Health & Effects
    /// The effect (and its icon) whose damage or heal is being applied, for BattleEvents' listeners.
    public BattleAbilityEffect EffectApplying;
    public string EffectApplyingIcon = string.Empty;

    public void TargetedDamageAllocation(CharacterManager target, CharacterManager source, BattleAbility ability, ref float amount)
    {
        float value = amount;
        OnTargetedDamageAllocation?.Invoke(target, source, ability, ref value);
        OnDamageAllocation?.Invoke(target, ability, ref value);
        amount = value;
        BattleEvents.DamageAllocation(EffectApplying, target, EffectApplyingIcon, ref amount);
    }

    public void TargetedDamageApplied(CharacterManager target, CharacterManager source, BattleAbility ability, float amount)
    {
        OnTargetedDamageApplied?.Invoke(target, source, ability, amount);
        OnDamageApplied?.Invoke(target, ability, amount);
        BattleEvents.DamageApplied(EffectApplying, target, EffectApplyingIcon, amount);
    }

    public void TargetedHealAllocation(CharacterManager target, CharacterManager source, BattleAbility ability, ref float amount)
    {
        float value = amount;
        OnTargetedHealAllocation?.Invoke(target, source, ability, ref value);
        OnHealAllocation?.Invoke(target, ability, ref value);
        amount = value;
        BattleEvents.HealAllocation(EffectApplying, target, EffectApplyingIcon, ref amount);
    }

    public void TargetedHealApplied(CharacterManager target, CharacterManager source, BattleAbility ability, float amount)
    {
        BattleEvents.HealApplied(EffectApplying, target, EffectApplyingIcon, amount);
    }

    public void StatusEffectAdded(CharacterManager target, StatusEffect se)
    {
        OnStatusEffectAdded?.Invoke(target, se);
    }

    /// <summary>
    /// A character's health reached zero (the battle's end is checked when the turn ends). It counts
    /// as defeated this battle, so a horde does not bring it in again.
    /// </summary>
    public void CharacterDefeated(CharacterManager cm)
    {
        cm.CachedCharacter.DefeatedThisBattle = true;
        OnCharacterDefeated?.Invoke(cm);
        BattleEvents.CharacterDefeated(cm, null);
    }

    /// <summary>
    /// The defeat has been shown on screen.
    /// </summary>
    public void ClientCharacterDefeated(CharacterManager cm)
    {
        OnClientCharacterDefeated?.Invoke(cm);
        BattleEvents.ClientCharacterDefeated(cm);
    }

    public void CharacterReanimated(CharacterManager cm)
    {
        OnCharacterReanimated?.Invoke(cm);
        BattleEvents.CharacterRevived(cm);
    }

    /// <summary>
    /// A remote player's status in a shared battle changed.
    /// </summary>
    void RemotePlayerDataUpdated(RemoteAccountStatusModel data)
    {
        if (data == null || data.AccountData == null)
        {
            return;
        }
        RemoteAccountData[data.AccountData.ID] = data;
        OnRemoteAccountDataUpdated(data);
    }
    #endregion
}
