/*
 * A lock-guarded FIFO of outgoing NetworkMessage objects: producers add through TryEnqueue, the
 * network pump removes through TryDequeue, and Reset empties it when the connection is torn down.
 * The Try methods log failures and report them as false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.AppUtilities;
using TorlaNex.Network.Models;


/// <summary>
/// FIFO of outgoing messages. The lock guards fetching or replacing the Queue reference,
/// and Enqueue, Dequeue and Clear on the queue itself.
/// </summary>
public class NetworkMessageQueue : INetworkMessageQueue
{
    readonly private object _queueLock = new object();

    public Queue<NetworkMessage> _msgQueue;
    public Queue<NetworkMessage> MsgQueue
    {
        get { lock (_queueLock) { return _msgQueue; } }
        set { lock (_queueLock) { _msgQueue = value; } }
    }

    public NetworkMessageQueue()
    {
        MsgQueue = new Queue<NetworkMessage>();
    }

    public void Enqueue(NetworkMessage item)
    {
        lock (_queueLock) { MsgQueue.Enqueue(item); }
    }

    public NetworkMessage Dequeue()
    {
        lock (_queueLock) { return MsgQueue.Dequeue(); }
    }

    public int Count
    {
        // Fetches the queue under the lock but counts it outside the lock, through the LINQ
        // Count() extension.
        get { return MsgQueue.Count(); }
    }

    public bool TryEnqueue(NetworkMessage item)
    {
        try
        {
            lock (_queueLock) { MsgQueue.Enqueue(item); }
            return true;
        }
        catch ( Exception ex )
        {
            SystemLogger.LogException( ex, "NetworkMessageQueue" );
        }
        return false;
    }

    /// <summary>
    /// Returns false with item null when the queue is empty or Dequeue throws, so callers can loop
    /// until false.
    /// </summary>
    public bool TryDequeue(out NetworkMessage item)
    {
        try
        {
            lock (_queueLock)
            {
                if (MsgQueue.Count > 0)
                {
                    item = MsgQueue.Dequeue();
                    return true;
                }
            }
        }
        catch ( Exception ex )
        {
            SystemLogger.LogException(ex);
        }
        item = null;
        return false;
    }

    public void Reset()
    {
        // _queueLock is readonly and always set, so the else branch runs only when MsgQueue was
        // set to null through its public setter.
        if ( _queueLock != null && MsgQueue != null )
        {
            SystemLogger.LogWarning( "Clearing Queue...", "NetworkMessageQueue" );
            lock (_queueLock) { MsgQueue.Clear(); }
        }
        else
        {
            SystemLogger.LogWarning( "Reinstantiating Queue...", "NetworkMessageQueue" );
            MsgQueue = new Queue<NetworkMessage>();
        }
    }
}
