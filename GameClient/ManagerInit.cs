/*
 * Persistent bootstrap component that starts the client and runs frame-level services. The Start
 * coroutine hooks error reporting and stores the instance in ins. On Live it waits for the
 * expansion file, then finds or creates helper objects. It waits up to about ten seconds for game
 * validation and only then calls Game.Init and Game.Run. Errors and exceptions go to the server
 * through OnLogError, capped at ten reports per ten seconds. Update and TrackFPS together produce
 * AverageFPS, pause and resume can force a disconnect, and non-Live builds get debug keys.
 */
using System;
using System.Linq;
using System.Timers;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Authentication.Client.Models;
using UnityEngine;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class ManagerInit : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start and read by the static members: GameVersionCode falls back to 0 while it
	/// is null, but AverageFPS dereferences it directly.
	/// </summary>
	public static ManagerInit ins;
    public static string DefaultMenu = "StartupScreen";

    public int _gameVersionCode = 0;
    public static int GameVersionCode
    {
        get
        {
            return ins == null ? 0 : ins._gameVersionCode;
        }
    }

    public GameObject SplashScreen;
    public ServerTypes ConnectionType = ServerTypes.Release;
    /// <summary>
    /// Holds the default until Start copies ConnectionType into it and into NetworkManager.
    /// </summary>
    public static ServerTypes SelectedServerOption = ServerTypes.Release;
    /// <summary>
    /// Keeps a runtime container (such as the uGUI "UI" root) under this persistent object.
    /// </summary>
    public static void AddChild(Transform child) { if (ins != null) child.SetParent(ins.transform, true); }
    [HideInInspector] public bool HasDisconnected = false;

    /// <summary>
    /// Seconds the app may stay paused before resuming forces a disconnect.
    /// </summary>
    [HideInInspector] public float disconnectTimeout = 180;
    /// <summary>
    /// DataUtils.MaxValue acts as "never paused", so resume checks are skipped until the first
    /// pause.
    /// </summary>
    private DateTime sleepTimer = DataUtils.MaxValue;

    /// <summary>
    /// Send times of recent error reports, oldest first, never more than ten entries.
    /// </summary>
    private static List<DateTime> _clientErrorLogThrottler = new List<DateTime>();

    private IEnumerator Start()
	{
        // Registered first so errors raised during the rest of startup also reach OnLogError.
        Application.RegisterLogCallback(OnLogError);
        AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
	
		// Survives scene loads, which is why AddChild can parent containers to this object.
		DontDestroyOnLoad(this);
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // This turns off the city of heroes screen saver.  We don't need that here. 
		Application.targetFrameRate = 60;

		ins = this;

		if (SplashScreen != null)
			SplashScreen.SetActive(true);
	
		SelectedServerOption = ConnectionType;
		NetworkManager._serverType = SelectedServerOption;
	
		StartCoroutine(TrackFPS());
	
		TutorialManager.DisableTutorials = false; // Tutorial: Disable tutorials.  Set to true internal builds.

		// A BattleManager left in the loaded scene is removed before the game starts.
		GameObject bm = GameObject.Find("BattleManager");

		if (bm != null)
		{
			GameObject.Destroy(bm);
		}
		
		// On Live the main expansion file path must exist before continuing. FetchOBB is started
		// once, then the path is polled every frame with no timeout.
		if (SelectedServerOption == ServerTypes.Live)
		{
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            yield return null;

            if (mainPath == null)
            {
                GooglePlayDownloader.FetchOBB();
            }

            while (mainPath == null)
            {
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                yield return null;
            }
        }

		// The splash stays up through the expansion-file wait and is removed only afterwards.
		if (SplashScreen != null)
			GameObject.Destroy(SplashScreen);

        if (InAppBilling.ins == null)
        {
            DisplayUtils.Log("Failed to initialize InAppBilling.");
        }

        // Each helper uses find-or-create, so an existing object or component is reused rather
        // than duplicated.
        GameObject mecanimHelperObj = GameObject.Find("MecanimHelper");

        if (mecanimHelperObj == null)
        {
            mecanimHelperObj = new GameObject("MecanimHelper");
        }

        MecanimEventSetupHelper mecanimHelper = mecanimHelperObj.GetComponent<MecanimEventSetupHelper>();

        if (mecanimHelper == null)
        {
            mecanimHelper = mecanimHelperObj.AddComponent<MecanimEventSetupHelper>();
        }

        GameObject fingerGesturesObj = GameObject.Find("FingerGestures");

        if (fingerGesturesObj == null)
        {
            // A failed load leaves fingerGesturesObj null; that is only logged and startup goes
            // on.
            GameObject fingerGesturesRef = Resources.Load("Tools/Prefabs/FingerGestures", typeof(GameObject)) as GameObject;

            if (fingerGesturesRef != null)
            {
                fingerGesturesObj = (GameObject)Instantiate(fingerGesturesRef);
            }

            if (fingerGesturesObj == null)
            {
                DisplayUtils.LogError("ManagerInit.Start : Unable to instantiate Finger Gestures Controller. This could cause some serious issues.");
            }
            else
            {
                fingerGesturesObj.name = "FingerGestures";
            }
        }

		// Analytics runs only on Live; every other server type switches it off.
		if (ConnectionType == ServerTypes.Live)
		{
			InitApMetrix();
		}
        else
        {
            ApmetrixCustom.AnalyticsEnabled = false;
        }

        // The tracking SDK is initialised only when its object is first created.
        GameObject fiksuObj = GameObject.Find("Fiksu");

        if (fiksuObj == null)
        {
            fiksuObj = new GameObject("Fiksu");
            fiksuObj.AddComponent<Fiksu>();

            Fiksu.Initialize();
            Fiksu.SetAppTrackingEnabled(true);

            DisplayUtils.Log("Fiksu Initialized: UTC " + System.DateTime.UtcNow.ToLongDateString() + ", " + System.DateTime.UtcNow.ToLongTimeString());
        }

        Debug.Log("Requesting server parameters!");

        StartCoroutine(GameValidator.StartGameValidation());

        // Elapsed time is summed frame by frame and checked after each yield. Once it passes 10
        // seconds the modal is shown and the coroutine ends, so Game.Init and Game.Run never run.
        float timeout = 0;

        while (!GameValidator.Complete)
        {
            timeout += Time.deltaTime;

            yield return null;

            if (timeout > 10)
            {
                Debug.LogError("Failed to connect to server routing host.");
                ModalUnableToConnect.Show();

                yield break;
            }
        }

        Debug.Log("Server parameters successfully initialized!");

		// Reached only after validation has completed.
		Game.Init(this);
		Game.Run();
	}
	
	/// <summary>
	/// Routes unhandled exceptions through the same reporting path. It sends the innermost
	/// exception's message with the outer exception's stack trace.
	/// </summary>
	private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
	{
		var ex = (Exception)args.ExceptionObject;
		
		OnLogError(ex.GetBaseException().Message, ex.StackTrace, LogType.Exception);
	}

    /// <summary>
    /// Reports only Error and Exception log types. Once ten timestamps are stored, a report is
    /// dropped if the oldest is under 10 seconds old; otherwise the oldest is removed. Example: ten
    /// errors at 0–3 s mean an eleventh at 4 s is dropped. One at 12 s evicts the 0 s entry and is
    /// sent.
    /// </summary>
    private static void OnLogError(string first, string second, LogType type)
    {
        if (type != LogType.Error && type != LogType.Exception)
        {
            return;
        }
        
        if (_clientErrorLogThrottler.Count >= 10)
        {
            if ((ServerTime.Now - _clientErrorLogThrottler[0]).TotalSeconds < 10.0)
            {
                return;
            }

			_clientErrorLogThrottler.RemoveAt(0);
        }

        ClientErrorLogModel req = new ClientErrorLogModel()
        {
            AccountGuid = AuthManager.accountGuid,
            ApplicationGuid = AuthManager.ApplicationGuid,
            DeviceGuid = AuthManager.deviceGuid,
            TimeStamp = ServerTime.Now,
            ErrorMessage = first,
            StackTrace = second
        };

        ClientOperationItem msg = new ClientOperationItem()
        {
            op = GameClientOps.ClientError,
            data = OpSerializer<ClientErrorLogModel>.Serialize(req),
            priority = GameOpPriorities.Diagnostic
        };

        // The timestamp is recorded only after the send, so dropped reports do not extend the
        // throttle window.
        GameOperationsManager.ins.FlushClient(msg);

        _clientErrorLogThrottler.Add(ServerTime.Now);
    }

    private void OnApplicationQuit()
    {
        ApmetrixCustom.stopTimer("Total_Play_Time");

        // The play-time timer is stopped before the shutdown transition.
        Game.TransitionGameState(GameRunningState.Shutdown);
    }

    /// <summary>
    /// Pausing records the time. On resume, a pause longer than disconnectTimeout (for example 200
    /// s against the default 180) forces a disconnect. Each later pause overwrites the recorded
    /// time.
    /// </summary>
    private void OnApplicationPause(bool status)
    {
        if (status)
        {
            sleepTimer = DateTime.UtcNow;
        }
        else
        {
            DisplayUtils.Log("Application Resumed: UTC " + System.DateTime.UtcNow.ToLongDateString() + ", " + System.DateTime.UtcNow.ToLongTimeString());

            if (sleepTimer != DataUtils.MaxValue && (DateTime.UtcNow - sleepTimer).TotalSeconds > disconnectTimeout)
            {
                NetworkManager.ins.ForceDisconnect("Application entered sleep mode.");
            }
        }
    }
    
    private void OnDestroy()
    {
    }

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    /// <summary>
    /// totalFrames sums the rounded average of each sampling interval; totalFrameCounts counts
    /// those intervals.
    /// </summary>
    private int totalFrames = 0;
    private int totalFrameCounts = 0;

    /// <summary>
    /// Integer mean of the interval averages: samples of 58 and 61 give 119 / 2 = 59.
    /// </summary>
    public static int AverageFPS
    {
        get
        {
            if (ins.totalFrameCounts == 0)
                return 0;

            return ins.totalFrames / ins.totalFrameCounts;
        }
    }

    void Update()
    {
        // Adds this frame's rate scaled by timeScale: at deltaTime 0.02 and timeScale 1 it adds
        // 50, and with time paused it adds 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Any touch or left click keeps the network session alive.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            NetworkManager.KeepAlive();
        }

        // Debug console, menus and test commands are only reachable on non-Live servers.
        if (ConnectionType != ServerTypes.Live)
        {
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                iConsole.ToggleConsole();
            }

            if (Input.GetKeyDown(KeyCode.F1))
            {
                SandboxMenu.Show();
            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                // F4–F8 request a chest of each type at the player's current castle level.
                Console.SubmitCommand("sendchest small " + Account.CastleLevel);
            }

            if (Input.GetKeyDown(KeyCode.F5))
            {
                Console.SubmitCommand("sendchest medium " + Account.CastleLevel);
            }

            if (Input.GetKeyDown(KeyCode.F6))
            {
                Console.SubmitCommand("sendchest large " + Account.CastleLevel);
            }

            if (Input.GetKeyDown(KeyCode.F7))
            {
                Console.SubmitCommand("sendchest boss " + Account.CastleLevel);
            }

            if (Input.GetKeyDown(KeyCode.F8))
            {
                Console.SubmitCommand("sendchest locked " + Account.CastleLevel);
            }

            if (Input.GetKeyDown(KeyCode.F9))
            {
                Console.SubmitCommand("resetdaily");
            }

            if (Input.GetKeyDown(KeyCode.F10))
            {
                AllianceMenu.Show();
            }

            if (Input.GetKeyDown(KeyCode.F11))
            {
                DraftBattleMenu.Show();
            }

            if (Input.GetKeyDown(KeyCode.F12))
            {
                // F12 opens a sample bundle: 500 orbs, two battle boosts, five locked chests with
                // random item IDs, and a fixed flag and character.
                ShopBundleData req = new ShopBundleData();
                req.Orbs = 500;
                req.BattleBoosts.Add(3, 5);
                req.BattleBoosts.Add(4, 5);

                List<int> itemIDs = GameMetadata.Items.Values.Select(i => i.ID).ToList();

                for (int i = 0; i < 5; i++)
                {
                    var chest = new TreasureChest(1, ChestTypes.Locked);
                    chest.Item = itemIDs[MathUtils.GetRandomInt(0, itemIDs.Count)];
                    req.Items.Add(chest);
                }

                req.BattleFlag = 1038;
                req.Character = 1059;

                ModalOpenShopBundle.Show(req, null);
            }

            // Five touches stay down across many frames, so consoleToggleReady blocks a second
            // toggle until ResetToggle clears it one second later.
            if (Input.touchCount == 5 && consoleToggleReady)
            {
                consoleToggleReady = false;
                StartCoroutine(ResetToggle());

                iConsole.ToggleConsole();
            }
        }
    }
	
	private IEnumerator ResetToggle()
	{
		yield return new WaitForSeconds(1.0f);

		consoleToggleReady = true;
	}

  private bool consoleToggleReady = true;

  /// <summary>
  /// Seconds between TrackFPS samples.
  /// </summary>
  private float frequency = 10.0f; // Update frequency in seconds

  /// <summary>
  /// Every interval, folds the frames counted since the last sample into one rounded average. For
  /// example, accum 3000 over 60 frames gives 50. It then resets the counters; an interval with no
  /// frames adds nothing.
  /// </summary>
  private IEnumerator TrackFPS()
  {
    while (true)
    {
      if (frames > 0)
      {
        float fps = Mathf.Round(accum / frames);

        totalFrames += Convert.ToInt32(fps);
        ++totalFrameCounts;
        
        accum = 0;
        frames = 0;
      }

      yield return new WaitForSeconds(frequency);
    }
  }

	/// <summary>
	/// Enables analytics, creates its interface objects if they are absent and initialises it. The
	/// returned status is only logged, and any exception is caught so startup carries on.
	/// </summary>
	private void InitApMetrix()
	{
		ApmetrixCustom.AnalyticsEnabled = true;

		GameObject apMetrixInterface = GameObject.Find("ApmetrixInterface");
		
		if (apMetrixInterface == null)
		{
			apMetrixInterface = new GameObject("ApmetrixInterface");
			apMetrixInterface.AddComponent<ApmetrixInterface>();
			apMetrixInterface.AddComponent<ApmetrixTaskMaster>();
		}

        GameObject apMetrixWrapper = GameObject.Find("ApmetrixWrapper");

        if (apMetrixWrapper == null)
        {
            apMetrixWrapper = new GameObject("ApmetrixWrapper");
            apMetrixWrapper.AddComponent<Apmetrix>();
        }

        // Init ApMetrix.  See 'ApMetrix Native Integration Guide.pdf' for explanation of this init call.
        try
        {
            ApmetrixStatic.RETURN_STATUS status = (ApmetrixStatic.RETURN_STATUS)ApmetrixStatic.init(
                0,
                "1.28",
                "YOUR_APMETRIX_KEY"
            );

            switch (status)
            {
                case ApmetrixStatic.RETURN_STATUS.APMETRIX_SUCCESS:
                    DisplayUtils.Log("ApMetrix Successfully Initialized!");
                    break;

                case ApmetrixStatic.RETURN_STATUS.APMETRIX_WARNING_IGNORED_SESSION_ALREADY_OPEN:
                    DisplayUtils.Log("ApMetrix Failed to Initialize: Session already open.");
                    break;

                case ApmetrixStatic.RETURN_STATUS.APMETRIX_ERROR_INVALID_ARGUMENTS:
                    DisplayUtils.Log("ApMetrix Failed to Initialize: Invalid Paramaters.");
                    break;

                case ApmetrixStatic.RETURN_STATUS.APMETRIX_ERROR_EVENT_DROPPED:
                    DisplayUtils.Log("ApMetrix Failed to Initialize: Database or Server Error. Try again later.");
                    break;

                default:
                    DisplayUtils.Log("ApMetrix Failed to Initialize: Reason Unknown. Check LogCat file.");
                    break;
            }
        }
        catch
        {
            DisplayUtils.LogError("ApMetrix failed to initialize properly.");
        }
    }
}
