/*
 * Encrypts and decrypts data with a Rijndael cipher in CBC mode with PKCS7 padding, set up once
 * from the key and IV passed to the constructor. Each call builds a new encryptor or decryptor
 * from the shared provider, so it uses whatever key and IV the provider holds at that moment,
 * including an IV made by GenerateNewIV. The byte methods work on raw arrays, while Encrypt and
 * Decrypt pass values through OpSerializer first. Any failure is caught: the byte methods and
 * Encrypt return null, and Decrypt returns default(TSource).
 */
using System.Security.Cryptography;
using System.Linq;
using System.IO;

//********************************************AES encripter
public class Encryptor
{
    private RijndaelManaged CryptoProvider;

    public Encryptor(byte[] key, byte[] iv)
    {
        RijndaelManaged tmpManaged = new RijndaelManaged();
        // Sizes come from the array lengths: a 16-byte IV gives a 128-bit block and a 32-byte key
        // a 256-bit key. They are set before Key and IV so that those assignments match the sizes.
        tmpManaged.BlockSize = iv.Length * 8;
        tmpManaged.KeySize = key.Length * 8;
        tmpManaged.Key = key;
        tmpManaged.IV = iv;
        tmpManaged.Mode = CipherMode.CBC;
        tmpManaged.Padding = PaddingMode.PKCS7;

        CryptoProvider = tmpManaged;
    }

    public byte[] GenerateNewIV()
    {
        // Replaces the provider's IV, so every later encrypt and decrypt call uses the new IV; the
        // returned value must reach whoever decrypts.
        CryptoProvider.GenerateIV();
        return CryptoProvider.IV;
    }

	public byte[] DirectEncrypt(byte[] encryptThis)
	{
		try
		{
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, CryptoProvider.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cStream.Write(encryptThis, 0, encryptThis.Length);
                    // Writes the padded last block. With 16-byte blocks, 20 bytes of input become
                    // 32 bytes of ciphertext.
                    cStream.FlushFinalBlock();
                    return mStream.ToArray();
                }
            }
        }
		catch
		{
			return null;
		}
	}

	public byte[] DirectDecrypt(byte[] decryptThis)
	{
        try
        {
            using (MemoryStream mStream = new MemoryStream(decryptThis))
            {
                using (CryptoStream cStream = new CryptoStream(mStream, CryptoProvider.CreateDecryptor(), CryptoStreamMode.Read))
                {
					// The buffer is sized to the ciphertext, which is at least as long as the
					// plaintext. It is trimmed to the number of decrypted bytes read.
					byte[] decryptedBytes = new byte[mStream.Length];
                    int total = 0, read;
                    // Read can return fewer bytes than asked, so reading repeats until it returns
                    // 0. A 32-byte ciphertext holding 20 bytes of plaintext ends with total = 20.
                    while ((read = cStream.Read(decryptedBytes, total, decryptedBytes.Length - total)) > 0)
                        total += read;
                    cStream.Flush();
                    System.Array.Resize(ref decryptedBytes, total);
                    return decryptedBytes;
                }
            }
        }
        catch
        {
            return null;
        }
    }


    public byte[] Encrypt<TSource>(TSource encryptThis)
    {
        try
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, CryptoProvider.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Serialization runs inside the try, so a serialization failure also returns
                    // null.
                    byte[] toEncrypt = OpSerializer<TSource>.Serialize(encryptThis);
					cStream.Write(toEncrypt, 0, toEncrypt.Length);
                    cStream.FlushFinalBlock();
                    return mStream.ToArray();
                }
            }
        }
        catch
        {
            return null;
        }
	}

    public TSource Decrypt<TSource>(byte[] decryptThis)
    {
        try
        {
			// Goes through DirectDecrypt, so the plaintext is deserialized with the same key and
			// IV.
			return OpSerializer<TSource>.Deserialize(DirectDecrypt(decryptThis));
        }
        catch
        {
            return default(TSource);
        }
    }
}
