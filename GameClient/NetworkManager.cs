/*
 * Keeps one persistent Unity object that owns the game-server connection. Awake builds the
 * outgoing queue, the TCP client, the message processor that frames received bytes, and the
 * dispatcher that routes decoded messages, then wires their events together. Start launches
 * NetworkDataPump, a coroutine that drains queued messages to the server and enforces an
 * inactivity timeout. ConnectToGameServer opens the connection from the static _serverInfo, which
 * must be filled in before it runs. Errors, disconnects and OnDisable all lead to Reset, which
 * clears the queue, resets the client and sets stopping, ending the pump until Run is called
 * again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Net.Sockets;

using Facebook;

using ServerInfo = TorlaNex.MightAndMayhem.Client.Data.ServerInfo;

using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Data;

using TorlaNex.Network.Models;
using System.Threading;

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager singleton;

    public NetworkMessageQueue _queue;

    /// <summary>
    /// The setter accepts only the first assignment and throws after that; Awake writes singleton
    /// directly, so it never passes through this check.
    /// </summary>
    public static NetworkManager ins
    {
        get
        {
            return singleton;
        }
        set
        {
            if (singleton == null)
            {
                singleton = value;
            }
            else
            {
                throw new Exception("Network manager has already been initialized.");
            }
        }
    }

    /// <summary>
    /// The current server connection info
    /// </summary>
    public static ServerInfo _serverInfo;

    /// <summary>
    /// Created in Awake with _socketBufferSize; its OnDataReceived feeds netMessageProc, and
    /// netMessageProc's OnMessage feeds netMessageHandler.
    /// </summary>
    public iTcpNetworkClient instanceClient;
    public iMessageProcessor netMessageProc;
    public iNetworkMessageDispatcher netMessageHandler;


    /// <summary>
    /// Set to true once the facebook api is initialized.
    /// </summary>
    public static bool FacebookInit = false;


    /// <summary>
    /// Read only in Awake when the client is built, so changing it afterwards does not resize the
    /// existing client.
    /// </summary>
    [HideInInspector]
    public int _socketBufferSize = 1048576;

    private string ApiQuery = string.Empty;

    private string lastResponse = "";
    private Texture2D lastResponseTexture = null;


    /// <summary>
    /// Set by either connect callback and polled by ConnectToGameServer; volatile so the polling
    /// loop rereads it on each pass instead of reusing a cached value.
    /// </summary>
    private volatile bool _serverConnectionComplete = false;


    /// <summary>
    /// Time of the last client activity, used for the inactivity timeout
    /// </summary>
    public DateTime sleepTimer = DataUtils.MaxValue;

    /// <summary>
    /// Sent as the "st" field of the server-info request in GameValidator, so it must be set before
    /// validation starts.
    /// </summary>
    public static ServerTypes _serverType = ServerTypes.LiveServer;



    private void FacebookInitHandler()
    {
        SystemLogger.LogDebug("Facebook plugin initialized.", string.Empty);

        // The SDK is now loaded and can be interacted with again if need be.
        FacebookInit = true;


        if (FB.IsLoggedIn)
        {
            DisplayUtils.Log(string.Format("Facebook logged in for user {0}", FB.UserId));
        }
        else
        {
            DisplayUtils.Log("Facebook not currently logged in");
        }
    }

    /// <summary>
    /// Keeps a texture only when ApiQuery contains "/picture"; every outcome stores its text in
    /// lastResponse and logs it.
    /// </summary>
    private void FacebookResultHandler(FBResult result)
    {

        lastResponseTexture = null;

        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else if (!ApiQuery.Contains("/picture"))
        {
            lastResponse = "Success Response:\n" + result.Text;
        }
        else
        {
            lastResponseTexture = result.Texture;
            lastResponse = "Success Response:\n" + result.Text;
        }

        SystemLogger.LogDebug(lastResponse, string.Empty);
        
    }

    private void instanceClient_OnSendComplete(object obj)
    {
    }

    bool HasDisconnected = false;

    /// <summary>
    /// Ignored once stopping is set, so errors raised during shutdown do not trigger a second
    /// reset; an ObjectDisposedException skips only the logging and still leads to the state change
    /// and Reset.
    /// </summary>
    private void instanceClient_OnNetworkClientError(Exception ex)
    {
        if (stopping == false)
        {
            DisplayUtils.LogWarning("Network Client Error - Resetting Network Manager");
            Game.TransitionGameState(GameRunningState.NetworkError);

            if (!(ex is ObjectDisposedException))
                SystemLogger.LogException(ex);
            Reset();

        }
    }

    private void instanceClient_OnDisconnected()
    {
        iAlert.ShowAlert("Connection Lost", "Either you have lost internet connection or this account is being logged in to from another device.", "Okay", OnClientDisconnectedConfirmed);
    }

    /// <summary>
    /// Runs when the player confirms the lost-connection alert; Reset happens before the
    /// NetworkError transition.
    /// </summary>
    private void OnClientDisconnectedConfirmed()
    {
        DisplayUtils.LogWarning("Client Disconnected - Resetting Network Manager");
        Reset();
        Game.TransitionGameState(GameRunningState.NetworkError);
    }

    public void NetworkErrorOpHandler(NetworkMessage msg)
    {
        SystemLogger.LogError("Unexpected network message type {0} received.", msg.MessageType);
    }

    public void Start()
    {
        Run();
    }

    public void Run()
    {
        StartCoroutine(NetworkDataPump());
    }

    /// <summary>
    /// Unity calls Awake before Start, so everything the pump and the send path use exists by the
    /// time Run starts the coroutine.
    /// </summary>
    public void Awake()
    {
        SystemLogger.Log("Network Manager instantiated.", string.Empty);

        // Do not destroy this object in any flow
        DontDestroyOnLoad(this);

        NetworkManager.singleton = this;

        // instantiate some frequently used properties in the management service
        _queue = new NetworkMessageQueue();


        this.sleepTimer = DateTime.UtcNow;
        instanceClient = new iTcpNetworkClient(_socketBufferSize);
        // Caps incoming frames at 1048576 bytes, length prefix included.
        netMessageProc = new iMessageProcessor(instanceClient, 1048576/*MB message size*/);
        netMessageHandler = new iNetworkMessageDispatcher();

        // Message types with no registered handler fall through to NetworkErrorOpHandler, which
        // only logs.
        netMessageHandler.SetDefaultHandler(NetworkErrorOpHandler);

        // start messageType 0 Logic.GameOperations
        netMessageHandler.AddHandler(NetworkMessageTypes.SphereServerResponse, (aMsg) =>
        {
            // Server responses and state changes both go to the same game-operations handler
            // through HandleMessage.
            netMessageHandler.HandleMessage(aMsg, GameOperationsManager.IncomingGameOpsHandler);
        });

        // start messageType 1 Logic.GameStateChange
        netMessageHandler.AddHandler(NetworkMessageTypes.SphereServerStateChange, (aMsg) =>
        {
            netMessageHandler.HandleMessage(aMsg, GameOperationsManager.IncomingGameOpsHandler);
        });

        instanceClient.OnSendComplete += instanceClient_OnSendComplete;
        instanceClient.OnNetworkClientError += instanceClient_OnNetworkClientError;

        // Completes the receive chain: bytes from the client are framed and deserialized by
        // netMessageProc, and each finished message goes to the dispatcher.
        netMessageProc.OnMessage += netMessageHandler.DispatchMessage;

        FB.Init(FacebookInitHandler);
    }

    IEnumerator InitFB()
    {
        FB.Init(this.FacebookInitHandler);
        yield return new WaitForSeconds(10);
        SystemLogger.LogDebug("Abandoning FB.Init() after 10 seconds...", string.Empty);
    }

    public void OnDisable()
    {
        DisplayUtils.LogWarning("Network Manager Disabled - Resetting Network Manager");
        Reset();
    }

    /// <summary>
    /// Appends a fixed path to _assetServer with no separator check, so _assetServer is expected
    /// without a trailing slash; _serverInfo must already be set.
    /// </summary>
    public static string GetAssetServerUrl()
    {
        return _serverInfo._assetServer + "/assets/mnm/android/";
    }

    public static void InitServerConnection()
    {
        ins.OpenGameServerConnection();
    }

    /// <summary>
    /// Performs a Network transaction to make an instance server connection
    /// </summary>
    /// <returns></returns>
    public IEnumerator ConnectToGameServer()
    {
        // bind connect event handler for connect event from the client instance
        instanceClient.OnConnectComplete += instanceClient_OnConnectComplete;
        // Reset removes both handlers, so each connection attempt after a Reset subscribes them
        // afresh.
        instanceClient.OnConnectError += instanceClient_OnConnectError;

        // init sync flag
        _serverConnectionComplete = false;

        // Init Client Connectivity Transaction
        instanceClient.BeginConnect(_serverInfo._instanceServer, _serverInfo._instancePort);
        StartupScreen.targetValue = 0.8f;


        // we should have a new connection to server now, wait until connection is completed
        while (_serverConnectionComplete == false)
        {
            // Polls ten times a second; the loop ends once either connect callback sets the flag,
            // whether the connection succeeded or failed.
            yield return new WaitForSeconds(0.1f);
        }


        SystemLogger.LogDebug("Exiting ConnectToGameServer CoRoutine...", string.Empty);
    }

    void instanceClient_OnConnectError(Exception obj)
    {
        _serverConnectionComplete = true;
        SystemLogger.LogException(obj, string.Empty);
        SystemLogger.Log(string.Format("Game server connection failed: {0}\n{1}\n", obj.Message, obj.StackTrace), string.Empty);

        Game.TransitionGameState(GameRunningState.NetworkError);
    }

    void instanceClient_OnConnectComplete(object obj)
    {
        // A completion callback alone does not mean success, so the socket's Connected state
        // chooses between Authentication and NetworkError.
        if (instanceClient.ClientSocket.Connected)
        {
            instanceClient.Start();
            StartupScreen.targetValue = 0.5f;
            SystemLogger.Log("Game server connection successful", string.Empty);

            Game.TransitionGameState(GameRunningState.Authentication);
        }
        else
        {
            SystemLogger.Log("Game server connection failed", string.Empty);

            Game.TransitionGameState(GameRunningState.NetworkError);
        }

        // Set last so the waiting coroutine resumes only after the state transition above.
        _serverConnectionComplete = true;
    }

    public void OpenGameServerConnection()
    {
        StartCoroutine(ConnectToGameServer());
    }

    public void BeginSendToInstanceServer(NetworkMessage item)
    {
        // network messages must be populated with our 
        // application guid and cliientguid (session) before being sent to the server
        item.Source = new NetworkAddress();
        // Every outgoing message is stamped with the application and account guids here, replacing
        // any Source the caller set.
        item.Source.Application = AuthManager.ApplicationGuid;
        item.Source.Client = AuthManager.accountGuid;

        try
        {
            // serialize the network message
            byte[] msg = netMessageProc.SerializeWithPrefix( item );

            // The message object is passed as the send state; the prefixed bytes use the same
            // Fixed32 framing the processor reads back.
            instanceClient.BeginSend(msg, 0, msg.Length, item);

        }
        catch (Exception ex)
        {
            // Any serialize or send failure tears down the whole connection rather than dropping
            // only this message.
            DisplayUtils.LogException(ex);
            Reset();
            Game.TransitionGameState(GameRunningState.NetworkError);
        }
    }



    public void ForceDisconnect(string msg)
    {
        Debug.Log(msg);

        iManager.ClearAllUI(true);
        
        // Disconnects by closing the socket directly; no Reset happens here.
        instanceClient.ClientSocket.Close();
    }

    private void ForceDisconnectConfirmed()
    {

        instanceClient.ClientSocket.Close();
    }

    public void Stop()
    {
        SystemLogger.Log("Stopping Network Manager.", string.Empty);
        stopping = true;
    }

    /// <summary>
    /// Callers report player activity here; the pump compares this time against
    /// ManagerInit.ins.disconnectTimeout.
    /// </summary>
    public static void KeepAlive()
    {
        if (NetworkManager.ins != null)
        {
            NetworkManager.ins.sleepTimer = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Read by the pump loop and EnqueueMessage; Stop sets it true and NetworkDataPump sets it
    /// false when it starts.
    /// </summary>
    [System.NonSerialized]
    public volatile bool stopping = false;

    public IEnumerator NetworkDataPump()
    {
        SystemLogger.Log("Starting network event pump...", string.Empty);

        StartupScreen.targetValue = 0.1f;

        // Cleared here so that Run after a Reset restarts a pump that accepts messages again.
        stopping = false;

        while (stopping == false)
        {
            bool canProceed = true;

            NetworkMessage qItem;
            // While messages are queued the loop sends one per pass without yielding, so a backlog
            // drains within a single frame; it waits only when the queue is empty.
            if ( canProceed && _queue.TryDequeue(out qItem) )
            {
                BeginSendToInstanceServer(qItem);
            }
            else if (stopping == false)
            {
                // 10 Hz
                yield return new WaitForSeconds(0.1f);

                // A sleepTimer of DataUtils.MaxValue switches the timeout off, and HasDisconnected
                // limits the forced disconnect to once.
                if (instanceClient.Connected && HasDisconnected == false && sleepTimer != DataUtils.MaxValue)
                {
                    // If Client fails to provide some activity within the disconnect timeout
                    // This code segment will force the connection to close.
                    float timeElapsed = (float)(DateTime.UtcNow - sleepTimer).TotalSeconds;
                    // Example: with disconnectTimeout 300 and no KeepAlive for 300.1 seconds, the
                    // first check after that point forces the disconnect.
                    if (timeElapsed > ManagerInit.ins.disconnectTimeout)
                    {
                        Debug.Log("****************************  Game Timed Out. Disconnecting Client. ******************");
                        HasDisconnected = true;

                        ForceDisconnect("Connection Timed Out due to inactivity.");
                        // Restamped so the elapsed time starts again from zero.
                        sleepTimer = DateTime.UtcNow;
                    }
                }
            }
        }
    }

    public static bool EnqueueMessage(NetworkMessage item)
    {
        // Messages are refused with false while stopping, so anything enqueued between Reset and
        // the next Run is not queued.
        if (ins.stopping == false)
        {
            return ins._queue.TryEnqueue(item);
        }

        return false;
    }

    /// <summary>
    /// Can run more than once: each step checks for null or tolerates an empty state, and a failure
    /// while resetting the client is logged, not rethrown.
    /// </summary>
    public void Reset()
    {
        SystemLogger.LogWarning("NetworkManager.Reset() called", "NET");

        if (_queue != null)
        {
            SystemLogger.LogWarning("Resetting network queue...", "NET");
            _queue.Reset();
        }
        try
        {
            if (instanceClient != null)
            {
                instanceClient.OnConnectComplete -= instanceClient_OnConnectComplete;
                instanceClient.OnConnectError -= instanceClient_OnConnectError;
                SystemLogger.LogWarning("Resetting instanceClient...", "NET");
                instanceClient.Reset();
            }
        }
        catch (Exception ex)
        {
            SystemLogger.LogException(ex);
        }

        // Zeroed with Interlocked so the write to this 64-bit field is atomic.
        Interlocked.Exchange(ref _recvPending, 0);

        // Stop comes last; the pump coroutine exits at its next loop check, and Run is needed to
        // start it again.
        Stop();
    }


    long _recvPending = 0;
}
