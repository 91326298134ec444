/*
 * Turns a stream of received bytes into NetworkMessage objects. ReadIncomingMessage, subscribed to
 * the provider's OnDataReceived in the constructor, reassembles frames made of a 4-byte length
 * prefix plus payload across as many calls as they span, and raises OnMessage for each decoded
 * one. Outgoing messages are serialized with the same Fixed32 prefix, so both directions share one
 * framing. Helpers apply or remove AES-CBC encryption and BZip2 compression on a message's Data,
 * setting or clearing the matching Options bit. Errors go to OnError when a handler is set and are
 * rethrown otherwise.
 */
using System;
using System.IO;


using System.Security.Cryptography;

using TorlaNex.AppUtilities;
using TorlaNex.Network.Models;

using ICSharpCode.SharpZipLib.BZip2;


/// <summary>
/// This object can be used on its own (as just a socket buffer) 
/// or it can be overridden to allow more functionality and serialization optimizations
/// 
/// If You need to perform some complex processing for each message - make sure its
/// not too slow ;)
/// </summary>
public class iMessageProcessor
{
    /// <summary>
    /// Frame state kept between calls: msgIndex bytes of msgBuffer are filled out of
    /// expectedMsgSize, and msgFragment marks a frame body that is still open.
    /// </summary>
    int msgIndex;
    int expectedMsgSize;
    bool msgFragment;
    byte[] msgBuffer;
    /// <summary>
    /// Holds a partial length prefix; prefixIndex counts how many of its 4 bytes have arrived.
    /// </summary>
    byte[] prefixBuffer = new byte[4];
    int prefixIndex;

    #region events

    public delegate void iAction_Message(NetworkMessage msg);

    /// <summary>
    /// Public so subclasses and callers can invoke it directly; the event accessors only add to and
    /// remove from it.
    /// </summary>
    public iAction_Message OnMessage_Invoker;
    public virtual event iAction_Message OnMessage
    {
        add { OnMessage_Invoker += value; }
        remove { OnMessage_Invoker -= value; }
    }


    public iAction_Exception OnError_Invoker;
    public event iAction_Exception OnError
    {
        add { OnError_Invoker += value; }
        remove { OnError_Invoker -= value; }
    }
    #endregion

    public int MaxMessageSize { get; private set; }
    
    protected iTcpNetworkClient Provider;

    public iMessageProcessor(iTcpNetworkClient provider)
    {
        // Default of 1048576 bytes, measured over the whole frame including the prefix.
        this.MaxMessageSize = 1048576;

        Provider = provider;
        // Subscribed in the constructor, so every byte the provider delivers flows through
        // ReadIncomingMessage.
        Provider.OnDataReceived += ReadIncomingMessage;
    }

    public iMessageProcessor(iTcpNetworkClient provider, int maxMessageSize)
    {
        this.MaxMessageSize = maxMessageSize;

        Provider = provider;
        Provider.OnDataReceived += ReadIncomingMessage;
    }


    protected virtual void OnMessageInternal(NetworkMessage msg)
    {
        if ( OnMessage_Invoker != null)
        {
            OnMessage_Invoker(msg);
        } 
    }

    public void ReadIncomingMessage(byte[] buffer, int offset, int size)
    {
        int idx = 0;
        while (idx < size)
        {
            // start reading a new message
            if (msgFragment == false)
            {
                // collect the 4-byte length prefix, which may span several calls
                int prefixAmt = Math.Min(4 - prefixIndex, size - idx);
                // Example: if a call ends after 2 prefix bytes, prefixIndex stays 2 and the method
                // returns; the next call copies the missing 2 bytes first.
                Buffer.BlockCopy(buffer, offset + idx, prefixBuffer, prefixIndex, prefixAmt);
                idx += prefixAmt;
                prefixIndex += prefixAmt;
                if (prefixIndex < 4)
                    return;
                prefixIndex = 0;

                // generate new message buffer
                expectedMsgSize = BitConverter.ToInt32(prefixBuffer, 0) + 4;

                // expectedMsgSize is the prefix value, read in the platform's byte order, plus 4,
                // so the buffer holds the whole frame; a prefix of 10 gives a 14-byte buffer. A
                // prefix of int.MaxValue wraps to a negative sum and fails the < 0 test. A refused
                // size returns without reading the rest of this call, and the next call starts on
                // a new prefix.
                if (expectedMsgSize > this.MaxMessageSize || expectedMsgSize < 0)
                    return;

                msgBuffer = new byte[expectedMsgSize];
                // The prefix goes into the buffer because DeserializeWithLengthPrefix with Fixed32
                // reads it back from the stream.
                Buffer.BlockCopy(prefixBuffer, 0, msgBuffer, 0, 4);
                msgIndex = 4;
            }

            // copy data into it
            int copyAmt = Math.Min((expectedMsgSize - msgIndex), size - idx);

            // Takes only what the frame still needs, so any bytes beyond it remain for the next
            // loop pass as the start of another frame.
            Buffer.BlockCopy(buffer, offset + idx, msgBuffer, msgIndex, copyAmt);
            idx += copyAmt;
            msgIndex += copyAmt;

            // this transmission does not contain all of the data, wait for more data
            if (msgIndex < expectedMsgSize)
            {
                // The frame stays open across calls; the next call skips the prefix step and
                // continues filling msgBuffer.
                msgFragment = true;
            }
            else // otherwise - end of message
            {
                // reset message processing
                msgFragment = false;
                // State is reset before deserializing, so a frame that throws does not disturb the
                // reading of later frames.
                msgIndex = 0;
                expectedMsgSize = 0;

                using (MemoryStream msgStream = new MemoryStream(msgBuffer))
                {
                    try
                    {
                        MnMSerializer ser = new MnMSerializer();
                        var msg = (NetworkMessage)ser.DeserializeWithLengthPrefix(msgStream, null, typeof(NetworkMessage), ProtoBuf.PrefixStyle.Fixed32, 0);
                        // dispatch a message event
                        OnMessageInternal(msg);
                    }
                    catch (Exception ex)
                    {
                        // With a handler the loop carries on over the remaining bytes; without one
                        // the rethrow abandons the rest of this call's data.
                        if (OnError_Invoker != null)
                        {
                            OnError_Invoker(ex);
                        }
                        else
                        {
                            // With no error handler the exception is rethrown to the caller.
                            throw;
                        }
                    }
                }
            }
        }
    }

    public virtual void Send( NetworkMessage msg )
    { 
        // process outgoing message
        // serialize network message

        // serialize msg into a tmp buffer
        byte[] buffSer = SerializeWithPrefix( msg );

        // Null is passed as the send state, whereas NetworkManager passes the message itself.
        Provider.Send( buffSer, 0, buffSer.Length, null );
    }

    public virtual void Flush() { }

    #region utility functions

    /// <summary>
    /// On failure it logs, then returns null when an error handler is set and rethrows otherwise,
    /// so callers must expect null while OnError has subscribers.
    /// </summary>
    public byte[] SerializeWithPrefix( NetworkMessage msg)
    {
        try
        {
            using (MemoryStream tmpBuffer = new MemoryStream())
            {
                MnMSerializer ser = new MnMSerializer();
                ser.SerializeWithLengthPrefix(tmpBuffer, msg, typeof(NetworkMessage), ProtoBuf.PrefixStyle.Fixed32, 0);

                return tmpBuffer.ToArray();
            }
        }
        catch ( Exception ex )
        {
            SystemLogger.LogException(ex);
            if ( OnError_Invoker != null )
            {
                OnError_Invoker(ex);
                return null;
            }
            throw;
        }
    }

    public NetworkMessage CreateMessage(byte[] buffer, int offset, int size)
    {
        // Uses the same MaxMessageSize bound as incoming frames; Options 0 leaves every option bit
        // clear.
        if (size > this.MaxMessageSize || size < 0)
            throw new ArgumentException("Invalid message size specified", "size");

        NetworkMessage msg = new NetworkMessage();
        msg.Data = new byte[size];
        msg.Options = 0;
        Buffer.BlockCopy(buffer, offset, msg.Data, 0, size);

        return msg;
    }

    private RijndaelManaged getCryptoProvider(byte[] iv, byte[] key)
    {
        var managedObject = new RijndaelManaged();
        // Sizes come from the arrays, so a 16-byte IV gives a 128-bit block and a 32-byte key a
        // 256-bit key; lengths the algorithm does not support make these setters throw.
        managedObject.BlockSize = iv.Length * 8;
        managedObject.KeySize = key.Length * 8;
        managedObject.Key = key;
        managedObject.IV = iv;
        managedObject.Mode = CipherMode.CBC;
        managedObject.Padding = PaddingMode.PKCS7;
        return managedObject;
    }

    /// <summary>
    /// WARNING! a new IV should be created for ever message sent! DO NOT REUSE IV's
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="iv"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public NetworkMessage Encrypt( NetworkMessage msg, byte[] iv, byte[] key  )
    {
        var crypto = getCryptoProvider(iv, key);

        using (MemoryStream encryptedStream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, crypto.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cryptoStream.Write(msg.Data, 0, msg.Data.Length);
                // FlushFinalBlock writes the PKCS7 padding before ToArray reads the result; 20
                // bytes of data with a 16-byte block become 32 bytes.
                cryptoStream.FlushFinalBlock();

                msg.Data = encryptedStream.ToArray();
            }
        }

        msg.Options |= NetworkMessageOptions.AES;
        return msg;
    }

    public NetworkMessage Decrypt(NetworkMessage msg, byte[] iv, byte[] key)
    {
        var crypto = getCryptoProvider(iv, key);

        using (MemoryStream encryptedStream = new MemoryStream(msg.Data))
        {
            using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, crypto.CreateDecryptor(), CryptoStreamMode.Read))
            {
                // Read until the stream ends, keeping only the bytes actually returned.
                byte[] tmpData = new byte[msg.Data.Length];
                using (MemoryStream plainStream = new MemoryStream())
                {
                    int readAmt;
                    // Plaintext is never longer than the ciphertext, so a buffer of
                    // msg.Data.Length is enough for each read; the loop ends when Read returns 0.
                    while ((readAmt = cryptoStream.Read(tmpData, 0, tmpData.Length)) > 0)
                        plainStream.Write(tmpData, 0, readAmt);
                    cryptoStream.Flush();

                    msg.Data = plainStream.ToArray();
                }
            }
        }

        msg.Options &= ~NetworkMessageOptions.AES;
        return msg;
    }

    public NetworkMessage Decrypt(NetworkMessage msg, byte[] key)
    {
        // Uses msg.IV only when the HasIV bit is set; without it there is no IV to decrypt with,
        // so it throws.
        if ( (msg.Options & NetworkMessageOptions.HasIV) == NetworkMessageOptions.HasIV ) 
            return Decrypt(msg, msg.IV, key);
        throw new InvalidOperationException("Can not perform message decryption without an initialization vector");
    }

    public NetworkMessage Compress(NetworkMessage msg, int level = 5)
    {
        using (MemoryStream unCompressedStream = new MemoryStream(msg.Data))
        {
            using (MemoryStream compressedStream = new MemoryStream())
            {
                // The true argument makes BZip2 close both streams, and MemoryStream.ToArray still
                // works on a closed stream; level is the BZip2 block-size setting, 1 to 9.
                BZip2.Compress(unCompressedStream, compressedStream, true, level);
                msg.Data = compressedStream.ToArray();
            }

        }
        // DeCompress clears this same bit.
        msg.Options |= NetworkMessageOptions.GZip;
        return msg;
    }
    public NetworkMessage DeCompress(NetworkMessage msg)
    {
        using (MemoryStream compressedStream = new MemoryStream(msg.Data))
        {
            using (MemoryStream decompressedStream = new MemoryStream())
            {
                BZip2.Decompress(compressedStream, decompressedStream, true);
                msg.Data = decompressedStream.ToArray();
            }
        }

        msg.Options &= ~NetworkMessageOptions.GZip;
        return msg;
    }
    #endregion
	
    /// <summary>
    /// Start and Stop only write trace logs; subclasses can override them.
    /// </summary>
    public virtual void Start()
    {
        SystemLogger.LogTrace("Message Processor execution started", this.GetType().Name);
    }

    public virtual void Stop()
    {
        SystemLogger.LogTrace("Message Processor execution stopped", this.GetType().Name);
    }
}
