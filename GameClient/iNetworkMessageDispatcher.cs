using System;
using System.Collections.Generic;
using System.IO;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using ProtoBuf.Meta;
using Action = System.Action;

/// <summary>
/// Routes server messages by integer message type to registered handlers, falling back to a default
/// handler when a type has no mapping.
/// </summary>
public class iNetworkMessageDispatcher
{
    #region Delegates

    /// <summary>
    /// Error handler Used when a message cannot be dispatched properly
    /// </summary>
    /// <param name="msg">The message that caused this error</param>
    /// <param name="ex">The exception that caused the dispatch failure</param>
    public delegate void iAction_MessageError(NetworkMessage msg, Exception ex);

    public event iAction_MessageError OnMessageError
    {
        add { OnMessageError_Invoker += value; }
        remove { OnMessageError_Invoker -= value; }
    }
    public iAction_MessageError OnMessageError_Invoker;

    public event TorlaNex.AppUtilities.iAction_Exception OnError
    {
        add { OnError_Invoker += value; }
        remove { OnError_Invoker -= value; }
    }
    public TorlaNex.AppUtilities.iAction_Exception OnError_Invoker;

    /// <summary>
    /// Message handler signature
    /// </summary>
    /// <param name="msg">The message being handled by this handler</param>
    public delegate void MessageHandler(NetworkMessage msg);

    /// <summary>
    /// Message handler signature
    /// </summary>
    /// <param name="model">The serverop response model being dispatched</param>
    public delegate void iAction_ServerOpResponseModel(ServerOpResponseModel model);

    #endregion Delegates

    public Dictionary<Int32, MessageHandler> HandlerMappings;

    private MessageHandler DefaultHandler;

    public iNetworkMessageDispatcher()
    {
        HandlerMappings = new Dictionary<Int32, MessageHandler>();
    }

    /// <summary>
    /// Adds the specified key with the specified handler to Handler Mappings
    /// </summary>
    /// <param name="key">NetworkMessageTypes enum member</param>
    /// <param name="handler">MessageHandler</param>
    public Boolean AddHandler(NetworkMessageTypes key, MessageHandler handler)
    {
        Int32 _k = Convert.ToInt32(key);
        // The first handler registered for a type wins; a second registration returns false and
        // leaves the existing mapping in place.
        if (HandlerMappings.ContainsKey(_k))
        {
            return false;
        }

        HandlerMappings.Add(_k, handler);
        return true;
    }

    /// <summary>
    /// Sets a default handler to use when dispatching an incoming message
    /// </summary>
    /// <param name="handler">The handler used for message types without a mapping</param>
    public void SetDefaultHandler(MessageHandler handler)
    {
        DefaultHandler = handler;
    }

    /// <summary>
    /// Decodes the message payload as a ServerOpResponseModel and hands it to the given handler.
    /// Failures go to OnMessageError first, then OnError, and are rethrown only when neither has a
    /// subscriber.
    /// </summary>
    public void HandleMessage(NetworkMessage msg, iAction_ServerOpResponseModel handler)
    {
        try
        {
            using (MemoryStream _m = new MemoryStream(msg.Data))
            {
                MnMSerializer _r = new MnMSerializer();
                ServerOpResponseModel _response = (ServerOpResponseModel) _r.Deserialize(_m,null, typeof(ServerOpResponseModel));
                handler(_response);
            }
        }
        catch (Exception ex)
        {
            if (OnMessageError_Invoker != null)
                OnMessageError_Invoker(msg, ex);
            else if (OnError_Invoker != null)
                OnError_Invoker(ex);
            else
                throw;
        }
    }

    /// <summary>
    /// Passes a message to the member who is handling this message type
    /// </summary>
    /// <param name="msg">The message being dispatched</param>
    public void DispatchMessage(NetworkMessage msg)
    {
        // The success flag is dropped here, so an unhandled message type passes silently.
        TryDispatchMessage(msg);
    }

    /// <summary>
    /// Returns true only when a handler actually ran. An exception thrown inside a handler is
    /// reported through the error events and never rethrown, so it also yields false.
    /// </summary>
    public bool TryDispatchMessage(NetworkMessage msg)
    {
        try
        {
            Int32 _m = (Int32)msg.MessageType;
            if (HandlerMappings.ContainsKey(_m))
            {
                MessageHandler _handler = HandlerMappings[_m];
                // A type mapped to a null handler returns false and does not fall through to the
                // default handler.
                if (_handler != null)
                {
                    _handler(msg);
                    return true;
                }
            }
            else if (DefaultHandler != null)
            {
                DefaultHandler(msg);
                return true;
            }
        }
        catch (Exception exp)
        {
            if (OnMessageError_Invoker != null)
                OnMessageError_Invoker(msg, exp);
            else if (OnError_Invoker != null)
                OnError_Invoker(exp);
        }

        return false;
    }
}
