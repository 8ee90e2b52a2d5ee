/*
 * Encrypts and decrypts strings with Rijndael in CBC mode with PKCS7 padding, turning the key and
 * IV strings into bytes through UTF-8. EncryptRJ256 writes the text through a CryptoStream into
 * memory and returns the ciphertext as Base64. DecryptRJ256 reverses this, from Base64 back to
 * text. The two methods share no state, so a value round-trips only when both are given the same
 * key and IV strings.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

public class MyAES
{
    public MyAES()
    {
    }

    /// <summary>
    /// The UTF-8 byte lengths of key and iv decide what is accepted. The IV must be 16 bytes for
    /// the 128-bit block. Assigning Key replaces the KeySize of 128 with the key's own length, so
    /// keys of 16, 24 or 32 bytes work and other lengths make the setter throw.
    /// </summary>
    public string EncryptRJ256(string key, string plainText, string iv)
    {
        var utf8Encoding = new System.Text.UTF8Encoding();
        byte[] Key = utf8Encoding.GetBytes(key);
        byte[] IV = utf8Encoding.GetBytes(iv);

        byte[] encrypted;
        using (var rijndaelManaged = new RijndaelManaged
        {
            Padding = PaddingMode.PKCS7,
            Mode = CipherMode.CBC,
            KeySize = 128,
            BlockSize = 128,
            Key = Key,
            IV = IV
        })
        {
            try
            {
            
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, rijndaelManaged.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        // StreamWriter encodes as UTF-8 by default. FlushFinalBlock appends the
                        // PKCS7 padding before the bytes are read, so the array holds complete
                        // blocks; for example, 5 bytes of text become 16.
                        swEncrypt.Write(plainText);
                        swEncrypt.Flush();
                        csEncrypt.FlushFinalBlock();
                    }

                    encrypted = msEncrypt.ToArray();
                }
                
            }
            }
            finally
            {
                rijndaelManaged.Clear();
            }
        }
            

         return System.Convert.ToBase64String(encrypted);
    }
    
    public string DecryptRJ256(string key, string input, string iv)
    {
        // Input that isn't valid Base64 throws here, before any cipher is built.
        byte[] toEncryptArray = System.Convert.FromBase64String(input);
        string plaintext = string.Empty;
        var utf8Encoding = new System.Text.UTF8Encoding();
        byte[] Key = utf8Encoding.GetBytes(key);
        byte[] IV = utf8Encoding.GetBytes(iv);

        using (var rijndaelManaged = new RijndaelManaged
        {
            Padding = PaddingMode.PKCS7,
            Mode = CipherMode.CBC,
            KeySize = 128,
            BlockSize = 128,
            Key = Key,
            IV = IV
        })
        {
            try
            {   
               
                MemoryStream msDecrypt = new MemoryStream(toEncryptArray);
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, rijndaelManaged.CreateDecryptor(Key, IV), CryptoStreamMode.Read))
                {
                    // StreamReader decodes as UTF-8 by default, matching what EncryptRJ256 writes.
                    using (StreamReader srDecypt = new StreamReader(csDecrypt))
                    {
                        // The whole decrypted text is returned, including any line breaks.
                        plaintext = srDecypt.ReadToEnd();
                    }
                }
            }
            finally
            {
                rijndaelManaged.Clear();
            }
        }

        return plaintext;
    }
}
