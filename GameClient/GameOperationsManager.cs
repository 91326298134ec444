/*
 * Exchanges game operations with the server through two locked queues held by one persistent
 * manager. Outgoing client operations are sequenced on enqueue and sent in batches of up to 50 as
 * a serialized GameOpRequestModel through NetworkManager. High priority forces a flush on the next
 * pump pass, and Immediate sends at once. Incoming server operations are pushed by
 * IncomingGameOpsHandler and dispatched to handlers from GameOperations.ServerOpMappings by the
 * GameCommandPump coroutine, which also queues a periodic heartbeat and flushes the client queue
 * once it has been quiet for a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TorlaNex.Network;
using TorlaNex.Network.Models;
using TorlaNex.AppUtilities;

using TorlaNex.MightAndMayhem.Client.Models;

public class GameOperationsManager : MonoBehaviour
{
    #region Class Variables
    /// <summary>
    /// Milliseconds that must pass since the last batch flush before queued client operations are
    /// sent, and the lower bound for HeartbeatInterval.
    /// </summary>
    public const int FLUSH_INTERVAL = 1000;
    public const int MAX_OPS_PER_FLUSH = 50;

    public static GameOperationsManager singleton;

    /// <summary>
    /// Handle to the running GameCommandPump; cleared by the pump itself when it exits.
    /// </summary>
    public Coroutine _dataPump;
    public GameOperationsQueue _queueClient; // Queue to be sent to server

    public GameOperationsQueue _queueServer; // Queue received from server

    /// <summary>
    /// Once true, the pump leaves its loop and both Enqueue methods refuse new items.
    /// </summary>
    [NonSerialized]
    public bool stopping = false;

    /// <summary>
    /// Set by High priority enqueues or by the pump's timer; FlushClient resets it after a
    /// successful send.
    /// </summary>
    [NonSerialized]
    public bool flushNow = false;

    /// <summary>
    /// Time of the last batch flush, compared with local time by the pump to decide when the next
    /// batch is due.
    /// </summary>
    [NonSerialized]
    public DateTime LastOperation = DateTime.Now;

    [NonSerialized]
    public bool SendHeartbeat = true;

    /// <summary>
    /// Heartbeat period in milliseconds, kept between 1000 and 30000 when set through
    /// SetHeartbeatInterval.
    /// </summary>
    [NonSerialized]
    public int HeartbeatInterval = 30000;
    #endregion

    #region Properties
    public static GameOperationsManager ins
    {
        get
        {
            return GameOperationsManager.singleton;
        }
        // The setter refuses to replace an existing instance; Awake assigns the field directly, so
        // this check does not apply there.
        set
        {
            if (GameOperationsManager.singleton == null)
            {
                GameOperationsManager.singleton = value;
            }
            else
            {
                throw new Exception("Game operations manager has already been initialized.");
            }
        }
    }

	#endregion

	#region Lifecycle Events
	public void Start()
	{
		stopping = false;
		// The pump stops once stopping is set; OnEnable clears the flag so a re-enabled component
		// runs a fresh pump.
		if (_dataPump == null)
		{
			_dataPump = StartCoroutine(GameCommandPump());
		}
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so the pump is normally started here and Start finds it
	/// already running. Any earlier pump is stopped first so only one runs.
	/// </summary>
	public void OnEnable()
	{
		stopping = false;
		if (_dataPump != null)
		{
			StopCoroutine(_dataPump);
		}
		_dataPump = StartCoroutine(GameCommandPump());
	}
	#endregion

    /// <summary>
    /// Also creates both queues, so Enqueue calls made before Awake find no instance or no queues.
    /// </summary>
    public void Awake()
    {
		SystemLogger.Log("Game Operations Manager instantiated.");
        DontDestroyOnLoad(this);
        GameOperationsManager.singleton = this;

        // Initialize Queues
        _queueClient = new GameOperationsQueue();
        _queueServer = new GameOperationsQueue();
    }

    public void OnDisable()
    {
        DisplayUtils.LogWarning("GameOperations Manager Disabled - Stopping Manager and falling out of loop.");

        Stop();
    }

    public void Stop()
    {
		SystemLogger.Log("Stopping game operations manager.");
        stopping = true;
    }

    /// <summary>
    /// With an item, only that item is sent and the batch timer is left alone. Without one, up to
    /// 50 queued items are dequeued in order; for example, 120 queued operations leave 70 for later
    /// passes. Any exception is logged and flushNow keeps its value.
    /// </summary>
    public void FlushClient(IGameOperationItem item = null)
    {
        try
        {
            List<ClientOperationItem> ops = new List<ClientOperationItem>();
            if(item != null)
            {
				SystemLogger.Log("Sending immediate priority game op " + item.ToString());

                // The cast requires a ClientOperationItem; any other IGameOperationItem throws and
                // is caught below.
                ops.Add((ClientOperationItem)item);
            }
            else
            {
                int numOps = _queueClient.Count < MAX_OPS_PER_FLUSH ? _queueClient.Count : MAX_OPS_PER_FLUSH;

                for (int i = 0; i < numOps; i++)
                {
                    IGameOperationItem op = _queueClient.Dequeue();

                    ops.Add((ClientOperationItem)op);
                }

                LastOperation = DateTime.Now;
            }
            
            // Convert each op back into model object
            GameOpRequestModel request = new GameOpRequestModel();

            foreach(ClientOperationItem o in ops)
            {
                ClientOperationItemModel opModel = new ClientOperationItemModel()
                {
					op = o.op,
                    data = o.data,
                    priority = o.priority,
                    sequence = o.sequence
                };
                
                request.Ops.Add(opModel);
            }

            // Serialize Ops Model to a byte array
            NetworkMessage message = new NetworkMessage()
            {
                MessageType = NetworkMessageTypes.GameOperation,
                Data = OpSerializer<GameOpRequestModel>.Serialize(request)
            };

            NetworkManager.EnqueueMessage(message);

            // Clearing the flag lets the pump return to its timed wait instead of flushing again
            // at once.
            flushNow = false;
        }
        catch (Exception e)
        {
            DisplayUtils.LogException(e);
        }
    }

    /// <summary>
    /// Dispatches every queued server operation on the calling thread. Error operations are only
    /// logged and operations with no mapping are skipped silently; an exception from a handler ends
    /// this flush and leaves the rest queued for the next call.
    /// </summary>
    public void FlushServer()
    {
        try
        {
            while (_queueServer.Count > 0)
            {
                IGameOperationItem item;
                if (_queueServer.TryDequeue(out item))
                {
                    ServerOperationItem op = (ServerOperationItem)item;

                    if(op.op == GameServerOps.Error) {
						// Special case - just log our error here
                        DisplayUtils.LogError(OpSerializer<string>.Deserialize(op.data));
                    } else if (GameOperations.ServerOpMappings.ContainsKey(op.op)) {
						ServerOperationHandler handler = GameOperations.ServerOpMappings[op.op];

						if(handler != null)
						{
							handler(op);
						}
						else
						{
							DisplayUtils.LogWarning(string.Format("Received server operation: {0} for sequence {1} but no handler is registered", op.op.ToString(), op.sequence));
						}
					}
                }
                else
                {
                    DisplayUtils.LogError("Failed to dequeue an available server operations item [BUG]");
                }
            }
        }
        catch(Exception e)
        {
            DisplayUtils.LogException(e);
        }
    }

    /// <summary>
    /// Runs until stopping is set. When flushNow is true it flushes without yielding; FlushClient
    /// clears the flag, so the next pass takes the timed branch, which yields 0.1 s unless a flush
    /// has become due.
    /// </summary>
    public IEnumerator GameCommandPump()
    {
		DateTime LastServerUpdateOp = DateTime.UtcNow;

		SystemLogger.Log("Starting game operations data pump...");

		StartupScreen.targetValue = 0.2f;

		while (!stopping)
        {
            // Flush all incoming server game operations
            if(_queueServer.Count > 0)
            {
                FlushServer();
            }

            if(flushNow)
            {
                // Immediatly send outgoing client operations
                FlushClient();
            }
			else
			{
				// Only do something if we're not stopping
				if (!stopping)
				{

					if (SendHeartbeat)
					{
						DateTime currentTime = DateTime.UtcNow;
						TimeSpan elapsed = currentTime.Subtract(LastServerUpdateOp);
						// With the default 30000 ms, a ScreenUpdate is queued about every 30 s,
						// and only while the game state is Running.
						if (elapsed.TotalMilliseconds >= HeartbeatInterval)
						{
							if(Game.gameState == GameRunningState.Running)
							{
								// Send screen update
								ClientOperationItem item = new ClientOperationItem()
								{
									op = GameClientOps.ScreenUpdate,
									priority = GameOpPriorities.Normal
								};

								GameOperationsManager.EnqueueClient(item);
							}

							// The heartbeat timer restarts even when the game is not running, so
							// skipped heartbeats are not sent later.
							LastServerUpdateOp = DateTime.UtcNow;
						}
					}


					
					// Marks a flush as due once at least 1000 ms have passed since the last batch
					// and something is queued; the next pass sends it.
					if(DateTime.Now.Subtract(LastOperation).TotalMilliseconds >= FLUSH_INTERVAL && _queueClient.Count > 0)
					{
						// Flushes outgoing client operations queue
						flushNow = true;
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
        }

        _dataPump = null;
    }
    #region Queuing
    /// <summary>
    /// Returns false before the manager exists or after it stops. Normal items return the queue's
    /// result; High and Immediate items reach the final return and report false even though they
    /// were queued or sent.
    /// </summary>
    public static bool EnqueueClient(ClientOperationItem item)
    {
        if (GameOperationsManager.ins == null)
        {
			SystemLogger.LogError("Attempted to enqueue a client operation before GameOperationManager instantiation");

            return false;
        }

        if (GameOperationsManager.ins.stopping)
        {
            return false;
        }

        // Handle priorities
        switch (item.priority)
        {
            // High priority gets queued and flushed on the next pump cycle
            case GameOpPriorities.High:
                // The item is queued behind earlier operations, so it goes out in sequence order
                // with them on the next flush.
                GameOperationsManager.ins._queueClient.TryEnqueue(item);
                GameOperationsManager.ins.flushNow = true;
                break;
            // Critical priorities do not get queued - they get executed instantly
            case GameOpPriorities.Immediate:
                // Immediate items bypass the queue and get no sequence number from it.
                GameOperationsManager.ins.FlushClient(item);
                break;
            default:
                return GameOperationsManager.ins._queueClient.TryEnqueue(item);
        }

        return false;
    }

    /// <summary>
    /// Server items are queued with their own sequence and wait for the pump's next FlushServer
    /// call.
    /// </summary>
    public static bool EnqueueServer(ServerOperationItem item)
    {
        if (GameOperationsManager.ins.stopping)
        {
            return false;
        }

        return GameOperationsManager.ins._queueServer.TryEnqueue(item);
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// The async network operations listener will call this event handler whenever a game ops server operation is received
    /// </summary>
    /// <param name="ops"></param>
    public static void IncomingGameOpsHandler(ServerOpResponseModel ops)
    {
        // Converts each received model into a ServerOperationItem in arrival order; items arriving
        // after the manager stops are dropped by EnqueueServer.
        foreach (ServerOperationItemModel op in ops.Ops)
        {
            SystemLogger.LogDebug(string.Format("Received a server op of type {0}", op.op.ToString()), "GOM");

            // Convert to work queue operations item and enqueue for processing by Operations Handler Thread
            ServerOperationItem item = new ServerOperationItem()
            {
                op = op.op,
                sequence = op.sequence,
                data = op.data
            };

            GameOperationsManager.EnqueueServer(item);
        }
    }

    /// <summary>
    /// Clamps to 1000–30000 ms: 500 becomes 1000, 45000 becomes 30000, 12000 stays. Does nothing
    /// before the manager exists.
    /// </summary>
    public static void SetHeartbeatInterval(int interval)
    {
        if (GameOperationsManager.ins != null)
		{
            if (interval < FLUSH_INTERVAL)
            {
                GameOperationsManager.ins.HeartbeatInterval = FLUSH_INTERVAL;
            }
            else if (interval > 30000)
            {
                GameOperationsManager.ins.HeartbeatInterval = 30000;
            }
            else
            {
                GameOperationsManager.ins.HeartbeatInterval = interval;
                
            }
		}
    }
    #endregion
}

/// <summary>
/// Carries a result, error, cancel flag and caller token for a completed operation.
/// </summary>
public class GameOperationCompletedEventArgs
{
    public GameOperationCompletedEventArgs(byte[] result, Exception ex, bool cancelled, object userToken)
    {
        Result = result;
        Error = ex;
        Cancelled = cancelled;
        UserState = userToken;
    }
    public byte[] Result { get; set; }
    public Exception Error { get; set; }
    public bool Cancelled { get; set; }
    public object UserState { get; set; }
}

/// <summary>
/// Server items keep the sequence set when they are built, since SetSequence ignores the queue's
/// number.
/// </summary>
public class ServerOperationItem : ServerOperationItemModel, IGameOperationItem
{
    #region IGameOperationItem
    public void SetSequence(int seq)
    {
        // Server operations keep the sequence assigned by the server
    }

    #endregion
}

public class ClientOperationItem : ClientOperationItemModel, IGameOperationItem
{
    [NonSerialized]
    public GameOperationCompletedHandler handler;

    #region IGameOperationItem
    public void SetSequence(int seq)
    {
        this.sequence = seq;
    }
    #endregion
}

/// <summary>
/// A FIFO of game operations guarded by one lock, shared between the network side that enqueues and
/// the pump that dequeues.
/// </summary>
public class GameOperationsQueue
{

    #region Class Variables
    [NonSerialized]
    public Queue<IGameOperationItem> _dataQueue;

    [NonSerialized]
    private readonly object _queueLock = new object();

    /// <summary>
    /// Next sequence number for client items, starting at 1 and increasing by one per
    /// ClientOperationItem queued.
    /// </summary>
    [NonSerialized]
    public volatile int _sequence = 1;

    #endregion
    public GameOperationsQueue()
	{
        _dataQueue = new Queue<IGameOperationItem>();
	}

    /// <summary>
    /// Only ClientOperationItem instances take a sequence number; server items keep their own.
    /// </summary>
    public void Enqueue(IGameOperationItem item)
    {
        if (item is ClientOperationItem)
        {
            item.SetSequence(this._sequence++);
        }

        lock (this._queueLock)
        {
            this._dataQueue.Enqueue(item);
        }
    }

    /// <summary>
    /// Throws InvalidOperationException from Queue when empty; callers check Count first or use
    /// TryDequeue.
    /// </summary>
    public IGameOperationItem Dequeue()
    {
        lock (this._queueLock)
        {

            return this._dataQueue.Dequeue();
        }
    }

    /// <summary>
    /// A snapshot taken under the lock, which can be stale by the time the caller uses it.
    /// </summary>
    public int Count
    {
        get
        {
            int cnt = 0;
            lock (this._queueLock)
            {
                cnt = this._dataQueue.Count;
            }

            return cnt;
        }
    }

    /// <summary>
    /// Numbering and enqueue happen under the same lock, so queue order matches sequence order;
    /// always returns true.
    /// </summary>
    public bool TryEnqueue(IGameOperationItem item)
    {
        lock (this._queueLock)
        {
            if (item is ClientOperationItem)
            {
                item.SetSequence(this._sequence++);
            }
            _dataQueue.Enqueue(item);
        }

        return true;
    }

    /// <summary>
    /// On an empty queue the thrown exception is caught, logged, and turned into a false result
    /// with item set to null.
    /// </summary>
    public bool TryDequeue(out IGameOperationItem item)
    {
        try
        {
            lock (this._queueLock)
            {
                if (this._dataQueue.Count > 0)
                {
                    item = this._dataQueue.Dequeue();

                    return true;
                }
                else
                {
                    throw new InvalidOperationException("Tried to read from an empty queue");
                }
            }
        }
        catch (Exception e)
        {
            DisplayUtils.LogException(e);

            item = null;

            return false;
        }
    }
}
