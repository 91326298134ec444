/// <summary>
/// States of the start-up state machine in Game. Game.GameStateHandler maps each state to the
/// handler that runs once when the state is entered; the error states are FatalException,
/// NetworkError and ZombieApocalypse.
/// </summary>
public enum GameRunningState
{
    /// <summary>
    /// The first state, and the default value: Game.Init asks for it and the loop shows the
    /// startup screen.
    /// </summary>
    Startup,
    /// <summary>
    /// The client is initializing while the startup screen shows, which is the Startup state;
    /// StartupScreen checks this name before it starts connecting.
    /// </summary>
    Initializing = Startup,
    GameServerConnecting,
    Authentication,
    DeviceRegistration,
    LoginScreen,
    AutoSocialLogin,
    InstanceRegistration,
    GameMetadataLoad,
    AccountDataLoad,
    Running,
    NeedUpdateToPlay,
    NetworkError,
    FatalException,
    ZombieApocalypse,
    Shutdown
}
