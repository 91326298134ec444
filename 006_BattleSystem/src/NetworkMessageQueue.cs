using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.AppUtilities;
using TorlaNex.Network.Models;


/// <summary>
/// FIFO of outgoing messages. The lock guards only fetching or replacing the Queue reference;
/// Enqueue, Dequeue and Clear on the queue itself run unlocked.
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
        MsgQueue.Enqueue(item);
    }

    public NetworkMessage Dequeue()
    {
        return MsgQueue.Dequeue();
    }

    public int Count
    {
        // Calls the LINQ Count() extension; the Count property of Queue gives the same number.
        get { return MsgQueue.Count(); }
    }

    public bool TryEnqueue(NetworkMessage item)
    {
        try
        {
            MsgQueue.Enqueue(item);
            return true;
        }
        catch ( Exception ex )
        {
            SystemLogger.LogException( ex, "NetworkMessageQueue" );
        }
        return false;
    }

    /// <summary>
    /// Never throws; an empty queue or a caught exception gives false with item set to null.
    /// </summary>
    public bool TryDequeue(out NetworkMessage item)
    {
        try
        {
            if (MsgQueue.Count > 0)
            {
                item = MsgQueue.Dequeue();
                return true;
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
        // _queueLock is readonly and set at construction, so only a null queue leads to
        // reinstantiation.
        if ( _queueLock != null && MsgQueue != null )
        {
            SystemLogger.LogWarning( "Clearing Queue...", "NetworkMessageQueue" );
            MsgQueue.Clear();
        }
        else
        {
            SystemLogger.LogWarning( "Reinstantiating Queue...", "NetworkMessageQueue" );
            MsgQueue = new Queue<NetworkMessage>();
        }
    }
}
