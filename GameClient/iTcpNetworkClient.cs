/*
 * Wraps one TCP socket with blocking and async connects, async sends and a receive loop that
 * reuses a single buffer. Outcomes are reported through the public *_Invoker delegates; the events
 * only add to or remove from them, and every call site checks for null first. Connect(IPEndPoint)
 * starts reading by itself, while the other connects need Start or BeginRead afterwards. Each
 * completed read schedules the next one until zero bytes or an error arrives, and then Disconnect
 * closes the socket and raises OnDisconnected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTcpNetworkClient
{

    public event TorlaNex.AppUtilities.iAction_Object OnConnectComplete
    {
        add { OnConnectComplete_Invoker += value; }
        remove
        {
            OnConnectComplete_Invoker -= value;
        }
    }
    public TorlaNex.AppUtilities.iAction_Object OnConnectComplete_Invoker;

    public event TorlaNex.AppUtilities.iAction_Exception OnConnectError
    {
        add { OnConnectError_Invoker += value; }
        remove { OnConnectError_Invoker -= value; }
    }
    public TorlaNex.AppUtilities.iAction_Exception OnConnectError_Invoker;

    public event TorlaNex.AppUtilities.iAction_Exception OnNetworkClientError
    {
        add { OnNetworkClientError_Invoker += value; }
        remove { OnNetworkClientError_Invoker -= value; }
    }
    public TorlaNex.AppUtilities.iAction_Exception OnNetworkClientError_Invoker = null;

    public event TorlaNex.AppUtilities.iAction_Object OnDisconnected
    {
        add { OnDisconnected_Invoker += value; }
        remove
        {
            OnDisconnected_Invoker -= value;
        }
    }
    public TorlaNex.AppUtilities.iAction_Object OnDisconnected_Invoker = null;

    public event TorlaNex.AppUtilities.iAction_DataReceived OnDataReceived
    {
        add { OnDataReceived_Invoker += value; }
        remove { OnDataReceived_Invoker -= value; }
    }
    public TorlaNex.AppUtilities.iAction_DataReceived OnDataReceived_Invoker;

    public event TorlaNex.AppUtilities.iAction_Object OnSendComplete
    {
        add { OnSendComplete_Invoker += value; }
        remove
        {
            OnSendComplete_Invoker -= value;
        }
    }
    public TorlaNex.AppUtilities.iAction_Object OnSendComplete_Invoker;

    /// <summary>
    /// Shared by every receive: BeginReceive writes into _buffer from EndPos for Free bytes, so its
    /// positions decide where incoming data lands.
    /// </summary>
    ClientNetworkBuffer RecvBuffer;

    public iTcpNetworkClient(Int32 bufferSize = 8192)
    {
        ClientEndPoint = null;
        _init(bufferSize);
    }

    public iTcpNetworkClient(IPEndPoint Endpoint, Int32 bufferSize =8192)
    {
        ClientEndPoint = Endpoint;
        _init(bufferSize);
    }

    private void _init(Int32 bufferSize)
    {
        RecvBuffer = new ClientNetworkBuffer(bufferSize);
    }

    public IPEndPoint ClientEndPoint
    {
        get;
        private set;
    }

    public Socket ClientSocket
    {
        get; set;
    }

    public Boolean Connected
    {
        get
        {
            // False when no socket has been created yet, otherwise whatever the socket last
            // reported.
            return ClientSocket == null ? false : ClientSocket.Connected;
        }
    }

    /// <summary>
    /// Replaces ClientSocket with a fresh IPv4 socket but does not start reading. A failure goes to
    /// OnNetworkClientError and returns false instead of throwing.
    /// </summary>
    public Boolean Connect(String Hostname, Int32 Port)
    {
        ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        try
        {
            ClientSocket.Connect(Hostname, Port);

            return ClientSocket.Connected;
        }
        catch (Exception Error)
        {
            if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);

            return false;
        }
    }

    public Boolean Connect()
    {
        if (ClientEndPoint == null)
        {
            throw new ArgumentNullException("No client IPEndPoint was specified for a parameterless call to Connect()", "TcpNetworkClient");
        }

        try
        {
            ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            ClientSocket.Connect(ClientEndPoint);

            return ClientSocket.Connected;
        }
        catch(Exception Error)
        {
            if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
            return false;
        }
    }

    /// <summary>
    /// The new socket travels as the async state, and ClientSocket is not set until EndConnect
    /// runs. A synchronous failure is reported to OnConnectError if it has handlers, otherwise to
    /// OnNetworkClientError.
    /// </summary>
    public void BeginConnect(String Hostname, Int32 Port)
    {
        Socket Skt = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        
        try
        {
            Skt.BeginConnect(Hostname, Port,
                new AsyncCallback(EndConnect), Skt);
        }
        catch (Exception Error)
        {
            if (null != OnConnectError_Invoker)
                OnConnectError_Invoker(Error);
            else if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
        }
    }

    public void BeginConnect(IPEndPoint ep)
    {
        Socket Skt = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        try
        {
            Skt.BeginConnect(ep,
                new AsyncCallback(EndConnect), Skt);
        }
        catch(Exception Error)
        {
            if(null != OnConnectError_Invoker)
                OnConnectError_Invoker(Error);
            else if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
        }
    }

    /// <summary>
    /// Runs as the connect callback, usually off the main thread. It stores the socket and passes
    /// it to OnConnectComplete. Failures reach only OnConnectError, with no fallback to the general
    /// error delegate, and reading is not started here.
    /// </summary>
    public void EndConnect(IAsyncResult ar)
    {
        try
        {
            ClientSocket = (Socket)ar.AsyncState;

            ClientSocket.EndConnect(ar);

            if (ClientSocket.Connected)
            {
                if(null != OnConnectComplete_Invoker)
                    OnConnectComplete_Invoker(ar.AsyncState);
            }
            else
                throw new Exception("Failed to determine the state of an async socket connect operation.");

        }
        catch (Exception Error)
        {
            if (null != OnConnectError_Invoker)
                OnConnectError_Invoker(Error);
        }
    }

    /// <summary>
    /// The only connect that begins the receive loop itself, and only once the socket reports
    /// connected.
    /// </summary>
    public Boolean Connect(IPEndPoint ep)
    {
        ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        try
        {
            ClientSocket.Connect(ep);

            if (ClientSocket.Connected)
            {
                BeginRead();
            }

            return ClientSocket.Connected;
        }
        catch (Exception Error)
        {
            if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
            return false;
        }
    }

    #region Sending Methods
    public void BeginSend(Byte[] buffer, System.Object token = null)
    {
        // Sends the whole array; a null buffer throws here before any socket check.
        this.BeginSend(buffer, 0, buffer.Length, token);
    }

    public void BeginSend(Byte[] buffer, Int32 offset, Int32 size, System.Object token = null)
    {
        // With no connected socket the data is dropped without an error or an OnSendComplete call.
        if (null == ClientSocket || !ClientSocket.Connected)
            return;

        ClientSocket.BeginSend(buffer, offset, size, SocketFlags.None,
            new AsyncCallback(CompleteSend), token);
    }

    /// <summary>
    /// The caller's token comes back as AsyncState and is handed to OnSendComplete. A failed send
    /// closes the connection through Reset before the error is reported.
    /// </summary>
    protected void CompleteSend(IAsyncResult ar)
    {
        try
        {
            Int32 sentBytes = ClientSocket.EndSend(ar);

            if (null != OnSendComplete_Invoker)
                OnSendComplete_Invoker(ar.AsyncState);
        }
        catch (Exception Error)
        {
            Reset();

            if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
        }
    }
    #endregion

    #region Reading Methods
    /// <summary>
    /// Needs ClientSocket to be set; calling it before any connect throws.
    /// </summary>
    public void BeginRead()
    {
        ClientSocket.BeginReceive(RecvBuffer._buffer, RecvBuffer.EndPos, RecvBuffer.Free, SocketFlags.None,
           new AsyncCallback(CompleteRead), RecvBuffer);
    }

    /// <summary>
    /// Delivers each received block to OnDataReceived and then resets the buffer and re-arms the
    /// receive. Because the same array goes to the next receive, a handler must copy any bytes it
    /// wants to keep. Zero bytes means the peer closed, so Disconnect runs and no new read is
    /// posted. A receive error is reported first and then the socket is closed.
    /// </summary>
    public void CompleteRead(IAsyncResult ar)
    {
        Boolean KeepReading = false;

        try
        {
            if (ar.IsCompleted)
            {
                try
                {
                    Int32 bytes = ClientSocket.EndReceive(ar);
                    if (bytes > 0)
                    {
                        RecvBuffer.DataAdded(bytes);

                        //Sent some bytes upstream that 
                        //may (or may not) contain new data
                        if(null != OnDataReceived_Invoker)
                            OnDataReceived_Invoker(RecvBuffer._buffer, RecvBuffer.StartPos, RecvBuffer.Size);

                        //Reset for re-use
                        RecvBuffer.Reset();

                        //Read the next block
                        ClientSocket.BeginReceive(RecvBuffer._buffer, RecvBuffer.EndPos, RecvBuffer.Free, SocketFlags.None,
                           new AsyncCallback(CompleteRead), RecvBuffer);

                        KeepReading = true;
                    }
                    else
                    {
                        //We've disconnected
                        Disconnect();
                    }
                }
                catch(Exception Error)
                {
                    if (null != OnNetworkClientError_Invoker)
                        OnNetworkClientError_Invoker(Error);
                    Reset();
                }
            }
        }
        finally
        {
        }
    }
    #endregion

    /// <summary>
    /// Swallows any exception from Disconnect, including one thrown by an OnDisconnected handler.
    /// </summary>
    public void Reset()
    {
        try { Disconnect(); } catch { }
    }

    /// <summary>
    /// Shutdown is only attempted on a connected socket, while Close always runs. OnDisconnected
    /// fires even when no socket ever existed, and ClientSocket keeps pointing at the closed
    /// socket.
    /// </summary>
    public void Disconnect()
    {
        if(null != ClientSocket)
        {
            if (ClientSocket.Connected)
            {
                ClientSocket.Shutdown(SocketShutdown.Both);
            }

            ClientSocket.Close();
        }
        if(null != OnDisconnected_Invoker)
            OnDisconnected_Invoker(this);
    }

    public bool CanSend
    {
        get { return true; }
    }

    public void Send(Byte[] buffer, Int32 offset, int size, object token = null)
    {
        if (CanSend)
        {
            this.BeginSend(buffer, offset, size, token);
        }
        else
        {
            InvalidOperationException Error = new InvalidOperationException("TcpNetworkClient.Send() called while a send operation was pending");
            if (null != OnNetworkClientError_Invoker)
                OnNetworkClientError_Invoker(Error);
            else
                throw Error;
        }
    }

    /// <summary>
    /// Begins the receive loop; call it after Connect(host, port), Connect() or a completed async
    /// connect.
    /// </summary>
    public void Start()
    {
        this.BeginRead();
    }

    /// <summary>
    /// Closes the socket and raises OnDisconnected, ignoring any error.
    /// </summary>
    public void Stop()
    {
        this.Reset();
    }

}
