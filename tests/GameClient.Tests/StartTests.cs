using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TorlaNex.AppUtilities;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

/// <summary>
/// The start, as the Player runs it: the boot scene's ManagerInit on a new device (a fresh data
/// folder), its server-info setting pointed at a GameServer that this class starts, through device
/// registration, the game and account data and the login screen's sign-in.
/// </summary>
[Collection("Engine")]
public class StartTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
    internal const string Email = "player@example.test", Password = "open-sesame";

    readonly GameServerProcess server;
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "GameClientStartTest-" + Guid.NewGuid().ToString("N"));
    readonly string previousDataFolder = Application.DataFolder;
    GameObject boot;

    public StartTests(GameServerProcess server)
    {
        this.server = server;
    }

    [Fact]
    public void NewDevice_RegistersLoadsTheData_AndSigningInOnTheLoginScreenReachesTheMainMenu()
    {
        iLogin login = StartToTheLoginScreen();
        Assert.NotEqual(Guid.Empty, AuthManager.deviceGuid);
        Assert.False(AuthManager.IsRegistered);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameStruct.selrolin")));

        SignIn(login, Email, Password);
        RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");

        Assert.Equal(GameRunningState.Running, Game.gameState);
        Assert.True(AuthManager.IsRegistered);
        Assert.Equal(Email, AuthManager.accountEmail);
        // No battle, so no battle manager: the friend and chat rows offer a duel.
        Assert.True(BattleManager.Instance == null);
    }

    [Fact]
    public void WrongPassword_ShowsLoginFailed_AndStaysOnTheLoginScreen()
    {
        iLogin login = StartToTheLoginScreen();

        SignIn(login, Email, "not-the-password");
        RunUntil(() => iAlert.ActiveAlert != null, "an alert");

        Assert.Equal("Login Failed", iAlert.ActiveAlert._Title.text);
        Assert.Equal("Invalid email address or password. Please try again.", iAlert.ActiveAlert._Body.text);
        Assert.Equal(GameRunningState.LoginScreen, Game.gameState);
        Assert.True(iLogin.ins == login);
        Assert.True(MainMenu.ActiveInstance == null);
        Assert.False(AuthManager.IsRegistered);

        // The alert's Okay button (a copy of its button template) closes it; a second failure shows it again.
        iAlert alert = iAlert.ActiveAlert;
        iButton okay = alert.GetComponentsInChildren<iButton>().Single(b => b._TYPE == "Okay");
        okay._Owner.ButtonPressed(okay);
        RunUntil(() => alert == null && iAlert.ActiveAlert == null, "closed alert");
        SignIn(login, Email, "still-not-the-password");
        RunUntil(() => iAlert.ActiveAlert != null, "second alert");
        Assert.Equal("Login Failed", iAlert.ActiveAlert._Title.text);
    }

    [Fact]
    public void SettingsOpenedOverTheMainMenu_ClosesBackOntoIt()
    {
        SignIn(StartToTheLoginScreen(), Email, Password);
        RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");
        MainMenu mainMenu = MainMenu.ActiveInstance;

        Press(mainMenu, "settings");
        RunUntil(() => SettingsMenu.ActiveInstance != null, "the settings menu");
        SettingsMenu settings = SettingsMenu.ActiveInstance;
        Assert.Contains(mainMenu, iManager.ActiveUIs.Values);
        var opened = Stopwatch.StartNew();
        RunUntil(() => opened.Elapsed.TotalSeconds > 0.5, "the end of the settings menu's opening");

        Press(settings, "closeButton");
        RunUntil(() => !iManager.ActiveUIs.ContainsValue(settings), "the settings menu closed");

        Assert.Contains(mainMenu, iManager.ActiveUIs.Values);
        Assert.True(MainMenu.ActiveInstance == mainMenu);
    }

    /// <summary>
    /// The Player's start: the data folder, the server-info setting, then the boot scene's one
    /// GameObject with ManagerInit; frames run until the login screen is open.
    /// </summary>
    internal iLogin StartToTheLoginScreen()
    {
        Boot();
        RunUntil(() => iLogin.ins != null, "the login screen");
        return (iLogin)iLogin.ins;
    }

    /// <summary>
    /// The boot scene's start on this device's folder, without waiting for a screen.
    /// </summary>
    void Boot()
    {
        // As in a new process: no game data in memory, no server info yet, no tutorial set up, no
        // language strings loaded or asked for, and the game data's cache file (whose path
        // GameMetadata takes once per process) in the new device's folder.
        GameMetadata.ForceReset();
        GameValidator.Complete = false;
        TutorialManager.Initialized = false;
        const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        ((System.Collections.IDictionary)typeof(Localization).GetField("loadedLanguages", statics).GetValue(null)).Clear();
        ((HashSet<int>)typeof(Localization).GetField("requestedLanguages", statics).GetValue(null)).Clear();
        typeof(Localization).GetField("currentLanguage", statics).SetValue(null, -1);
        typeof(Localization).GetField("defaultLanguageLoaded", statics).SetValue(null, false);
        Application.DataFolder = dataFolder;
        typeof(GameMetadata).GetField("filePath", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Application.persistentDataPath + "/GameStruct.selrolin");
        PlayerPrefs.SetString(GameValidator.ServerInfoUrlKey, "http://127.0.0.1:" + server.HttpPort + "/");
        boot = new GameObject("ManagerInit");
        boot.AddComponent<ManagerInit>();
    }

    /// <summary>
    /// Quits and starts again on the same device (its data folder kept); frames run until the
    /// main menu or the login screen is open.
    /// </summary>
    internal void Restart()
    {
        End();
        iLogin.ins = null;
        Boot();
        RunUntil(() => MainMenu.ActiveInstance != null || iLogin.ins != null, "the main menu or the login screen");
    }

    /// <summary>
    /// Types into the login inputs and presses the login button.
    /// </summary>
    internal static void SignIn(iLogin login, string email, string password)
    {
        login._LoginEmailInput.text = email;
        login._LoginPasswordInput.text = password;
        Press(login, "login");
    }

    /// <summary>
    /// Presses a button of the screen, as its iButton does: the press reaches the screen's
    /// ButtonPressed. The blank prefab has no button, so one is put on it.
    /// </summary>
    internal static void Press(iManager screen, string type)
    {
        var go = new GameObject(type);
        go.transform.SetParent(screen.transform, false);
        iButton button = go.AddComponent<iButton>();
        button._TYPE = type;
        button._Owner.ButtonPressed(button);
    }

    internal static void RunUntil(Func<bool> done, string what)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "No " + what + " after 30 s; the game state is " + Game.gameState);
            Engine.RunFrame();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Ends this start, and the device's data folder goes.
    /// </summary>
    public void Dispose()
    {
        End();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    /// <summary>
    /// Ends this start as a closed process would: the boot object, the screens and the tutorial go,
    /// and the log hooks that the start added are removed.
    /// </summary>
    void End()
    {
        if (boot != null)
            UnityEngine.Object.Destroy(boot);
        iManager.ClearAllUI(true);
        foreach (TutorialManager tutorial in UnityEngine.Object.FindObjectsOfType<TutorialManager>())
            UnityEngine.Object.Destroy(tutorial.gameObject);
        Engine.RunFrame();
        Application.RegisterLogCallback(null);
        SystemLogger.OnLogDebug -= Debug.Log;
        SystemLogger.OnLogInformation -= Debug.Log;
        SystemLogger.OnLogException -= Debug.LogException;
        SystemLogger.OnLogError -= Debug.LogError;
        SystemLogger.OnLogWarning -= Debug.LogWarning;
        Application.DataFolder = previousDataFolder;
    }

    /// <summary>
    /// The GameServer stand-in as a child process on free ports, with the test's account; killed
    /// when the class's tests are done.
    /// </summary>
    public class GameServerProcess : IDisposable
    {
        public readonly int HttpPort, TcpPort;
        readonly Process process;
        readonly List<string> output = new List<string>();

        public GameServerProcess() : this(new string[0])
        {
        }

        /// <summary>
        /// With more command-line arguments. Without a data file of the test's own, the server
        /// reads RosterData.
        /// </summary>
        protected GameServerProcess(params string[] more)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            string roster = more.Contains("--data") ? null : RosterData();
            foreach (string arg in new[] { ServerDll(), "--http-port", "0", "--tcp-port", "0", "--account", Email + ":" + Password }.Concat(more))
                start.ArgumentList.Add(arg);
            if (roster != null)
            {
                start.ArgumentList.Add("--data");
                start.ArgumentList.Add(roster);
            }

            var listening = new TaskCompletionSource<Match>(TaskCreationOptions.RunContinuationsAsynchronously);
            process = new Process { StartInfo = start };
            DataReceivedEventHandler read = (s, e) =>
            {
                if (e.Data == null) return;
                lock (output) output.Add(e.Data);
                Match m = Regex.Match(e.Data, @"http-port=(\d+) tcp-port=(\d+)");
                if (m.Success) listening.TrySetResult(m);
            };
            process.OutputDataReceived += read;
            process.ErrorDataReceived += read;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!listening.Task.Wait(TimeSpan.FromSeconds(30)))
            {
                Dispose();
                lock (output) throw new InvalidOperationException("The GameServer did not start:\n" + string.Join("\n", output));
            }
            HttpPort = int.Parse(listening.Task.Result.Groups[1].Value);
            TcpPort = int.Parse(listening.Task.Result.Groups[2].Value);
            if (roster != null)
                File.Delete(roster);
        }

        /// <summary>
        /// The shipped data file, read by the server when the test names it with --data.
        /// </summary>
        protected static string ShippedData()
        {
            return Path.Combine(Path.GetDirectoryName(ServerDll()), "gamedata.json");
        }

        /// <summary>
        /// A copy of the shipped data whose NewAccount gives each new account the roster that the
        /// jobs' tests play with: the knight (1), the archer (2), a level-25 veteran (5) and a
        /// recruit of level 6 who is down until trained (8). The shipped data gives none: a new
        /// account there has its starting pick to make (StartingCharacterTests).
        /// </summary>
        static string RosterData()
        {
            JsonNode data = JsonNode.Parse(File.ReadAllText(ShippedData()), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            data["NewAccount"]["Characters"] = new JsonArray(1, 2, 5, 8);
            data["NewAccount"]["CharacterLevels"] = new JsonObject { ["5"] = 25, ["8"] = 6 };
            data["NewAccount"]["Defeated"] = new JsonArray(8);
            string path = Path.Combine(Path.GetTempPath(), "gamedata-roster-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, data.ToJsonString());
            return path;
        }

        /// <summary>
        /// The GameServer built beside this test project (same configuration), found from the
        /// repository root.
        /// </summary>
        protected static string ServerDll()
        {
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string configuration = bin.Parent.Name, framework = bin.Name;
            DirectoryInfo root = bin;
            while (root != null && !File.Exists(Path.Combine(root.FullName, "GameClient.sln")))
                root = root.Parent;
            Assert.NotNull(root);
            return Path.Combine(root.FullName, "stubs", "GameServer", "bin", configuration, framework, "GameServer.dll");
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill(true);
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
