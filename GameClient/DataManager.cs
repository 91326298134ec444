/*
 * Stores string data in the app's persistent data folder as encrypted, gzip-compressed files and
 * reads it back. Each file is a 32-byte IV followed by ciphertext. Saving compresses the UTF-8
 * text, encrypts it under a new IV and prepends that IV, and loading reverses these steps. The key
 * is derived once from the device identifier, while every load and save replaces _IV and
 * _Encryptor. The ins property lazily creates one shared instance.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using ProtoBuf;
using TorlaNex.AppUtilities;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.Authentication.Client;
using TorlaNex.Network.Models;
using TorlaNex.MightAndMayhem.Client;

public class DataManager
{
        public static bool FirstPlay=false;
    public static bool CodeVersionUpdated=false;
    public static int CodeVersion=21;
    string localFileName;
    byte[] _Key;
    byte[] _IV;
    Encryptor _Encryptor;
    public static DataManager _singleton;
    byte[] encryptedOutput = new byte[0];
    byte[] encryptedInput = new byte[0];
    string serializedInput = string.Empty;
    /// <summary>
    /// Builds the local file name and the 32-byte key from the device identifier string, which must
    /// be at least 33 characters long or Substring(25, 8) throws.
    /// </summary>
    public DataManager()
    {
        string _uniqueString = AuthManager.deviceGuid.ToString();
        localFileName = _uniqueString.Substring(25, 8) + ".ksf";
        _uniqueString += "qazwsxedcrfvtgbyhnujmik1234567890";
        _Key = new byte[32];
        // Only the first 32 characters of identifier plus fixed suffix are encoded, so a
        // 36-character identifier leaves the suffix unused. Array.Resize then forces exactly 32
        // bytes, zero-padding or truncating.
        _Key = System.Text.ASCIIEncoding.UTF8.GetBytes(_uniqueString.Substring(0, Math.Min(_uniqueString.Length, 32)));
        Array.Resize(ref _Key, 32);
        _IV = new byte[32];
        _Encryptor = new Encryptor(_Key, _IV);
    }
    /// <summary>
    /// Splits the local save file's first 32 bytes into _IV and keeps the rest, still encrypted, in
    /// encryptedInput. Returns false if the file is missing or reading throws, such as for a file
    /// under 32 bytes.
    /// </summary>
    bool LoadSaveFile()
    {
        try
        {
            SystemLogger.LogWarning("No network load, loading local save file...", string.Empty);
            string _filePath = Application.persistentDataPath + "/" + localFileName;
            if (System.IO.File.Exists(_filePath))
            {
                encryptedInput = System.IO.File.ReadAllBytes(_filePath);
                using (MemoryStream _ms = new MemoryStream())
                {
                    _ms.Write(encryptedInput, 0, 32);
                    _IV = _ms.ToArray();
                    _ms.SetLength(0);
                    _ms.Write(encryptedInput, 32, encryptedInput.Length - 32);
                    encryptedInput = _ms.ToArray();
                    _ms.Flush();
                }
                _Encryptor = new Encryptor(_Key, _IV);
                return true;
            }
        }
        catch (Exception e)
        {
            SystemLogger.LogError("DataManager.LoadFile : " + e.ToString(), string.Empty);
        }
        return false;
    }
    /// <summary>
    /// Replaces the Encryptor with one built without an IV and keeps the IV it generates.
    /// </summary>
    void GenerateHash()
    {
        _Encryptor = new Encryptor(_Key, null);
        _IV = _Encryptor.GenerateNewIV();
    }
    /// <summary>
    /// Returns the decrypted text of the named file, or an empty string if the file is missing, any
    /// step throws, or decompression yields nothing.
    /// </summary>
    string LoadEncryptedFile(string theFileName)
    {
        SystemLogger.Log("Call to load " + theFileName, string.Empty);
        if (System.IO.File.Exists(Application.persistentDataPath + "/" + theFileName))
        {
            SystemLogger.Log("File exists, loading " + theFileName, string.Empty);
            try
            {
                byte[] input = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + theFileName);
                using (MemoryStream _ms = new MemoryStream())
                {
                    _ms.Write(input, 0, 32);
                    _IV = _ms.ToArray();
                    _ms.SetLength(0);
                    _ms.Write(input, 32, input.Length - 32);
                    input = _ms.ToArray();
                    _Encryptor = new Encryptor(_Key, _IV);
                    var decryptedMessageBytes = _Encryptor.DirectDecrypt(input);
                    using (var msDecompressed = new MemoryStream(decryptedMessageBytes))
                    {
                        var buffer = new byte[1024];
                        using (var gz = new GZipStream(msDecompressed,
                            CompressionMode.Decompress, false))
                        {
                            using (var msDec = new MemoryStream())
                            {
                                var long_Count = 0;
                                // Copies decompressed output in 1024-byte chunks until Read
                                // returns 0, since one Read may return only part of the data.
                                do
                                {
                                    long_Count = gz.Read(buffer, 0, 1024);
                                    msDec.Write(buffer, 0, long_Count);
                                } while (long_Count > 0);

                                serializedInput = System.Text.Encoding.UTF8.GetString(msDec.ToArray());
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(serializedInput))
                    {
                        return serializedInput;
                    }
                    else
                    {
                        SystemLogger.LogError("DataManager.LoadEncryptedFile : Decryption failed.", string.Empty);
                        return string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                SystemLogger.LogError("DataManager.LoadEncryptedFile : " + e.ToString(), string.Empty);
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Compresses, encrypts and writes data, returning false only when the file write throws;
    /// compression and encryption errors are not caught here.
    /// </summary>
    bool SaveEncryptedFile(string theFileName, string data)
    {
        _Encryptor = new Encryptor(_Key, _IV);
        _IV = _Encryptor.GenerateNewIV();
        byte[] dataStream;
        using (MemoryStream mso = new MemoryStream())
        {
            using (GZipStream gs = new GZipStream(mso,
                CompressionMode.Compress))
            {
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);
                gs.Write(dataBytes, 0, dataBytes.Length);
            }
            // ToArray runs after the GZipStream is disposed, because disposing writes the final
            // compressed block and gzip footer that decompression needs.
            dataStream = mso.ToArray();
        }
        byte[] encryptedData = _Encryptor.DirectEncrypt(dataStream);

        using (MemoryStream _ms = new MemoryStream())
        {
            // The IV is written at its own length, but loading always takes exactly 32 bytes as
            // IV, so files round-trip only when GenerateNewIV returns 32 bytes.
            _ms.Write(_IV, 0, _IV.Length);
            _ms.Write(encryptedData, 0, encryptedData.Length);
            _ms.Flush();
            encryptedData = _ms.ToArray();
        }
        try
        {
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + theFileName, encryptedData);
        }
        catch (Exception e)
        {
            SystemLogger.LogError("DataManager.SaveEncryptedFile : " + e.ToString(), string.Empty);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Creates the shared instance on first get. Setting null makes the next get build a new one.
    /// </summary>
    public static DataManager ins
    {
        get
        {
            if (_singleton == null)
                _singleton = new DataManager();
            return _singleton;
        }
        set
        {
            _singleton = value;
        }
    }
}
