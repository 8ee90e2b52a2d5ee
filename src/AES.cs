/*
 * Wraps the platform Aes cipher so a string can be encrypted to bytes and decrypted back with a
 * key and IV the caller supplies. The base constructor calls Init, so the Aes instance exists once
 * construction ends. Encrypt and Decrypt write their key and IV into that shared instance, so
 * GetKey and GetIV return the last pair used.
 */
using System.IO;
using System.Security.Cryptography;

using UnityEngine;

internal class AES : AES_Base {
    private System.Security.Cryptography.Aes aesAlg;

    protected override void Init() {
        this.aesAlg = System.Security.Cryptography.Aes.Create();
    }

    public override void Clear() {
        if (this.aesAlg != null) {
            this.aesAlg.Clear();
        }
    }

    public override byte[] GetKey() {
        if (this.aesAlg == null) {
            this.Init();
        }
        return this.aesAlg.Key;
    }

    public override byte[] GetIV() {
        if (this.aesAlg == null) {
            this.Init();
        }
        return this.aesAlg.IV;
    }

    public override byte[] Encrypt(string plainText, byte[] Key, byte[] IV) {
        this.aesAlg.Key = Key;
        this.aesAlg.IV = IV;

        byte[] encrypted;

        ICryptoTransform encryptor = this.aesAlg.CreateEncryptor(this.aesAlg.Key, this.aesAlg.IV);

        using(MemoryStream msEncrypt = new MemoryStream()) {
            using(CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                using(StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                    swEncrypt.Write(plainText);
                }
                // The array is taken after the StreamWriter is disposed, which also disposes the
                // CryptoStream and writes the final padded block; taken earlier, the last block
                // would be missing.
                encrypted = msEncrypt.ToArray();
            }
        }

        return encrypted;
    }
    public override string Decrypt(byte[] cipherText, byte[] Key, byte[] IV) {
        this.aesAlg.Key = Key;
        this.aesAlg.IV = IV;

        Debug.Log("SB");

        string plaintext = null;

        ICryptoTransform decryptor = this.aesAlg.CreateDecryptor(this.aesAlg.Key, this.aesAlg.IV);

        using(MemoryStream msDecrypt = new MemoryStream(cipherText)) {
            using(CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                using(StreamReader srDecrypt = new StreamReader(csDecrypt)) {
                    // ReadToEnd decodes as UTF-8, the StreamWriter default in Encrypt; a wrong key
                    // or IV normally throws here on padding.
                    plaintext = srDecrypt.ReadToEnd();
                }
            }
        }

        return plaintext;
    }
    
}
