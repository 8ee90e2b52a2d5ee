/*
 * Abstract contract for a string cipher: the constructor calls the derived Init, and Dispose calls
 * Clear, so a using block ends with Clear.
 */
using System;

internal abstract class AES_Base : IDisposable {
    protected abstract void Init();

    public abstract void Clear();

    public abstract byte[] GetKey();

    public abstract byte[] GetIV();

    public abstract byte[] Encrypt(string plainText, byte[] Key, byte[] IV);

    public abstract string Decrypt(byte[] cipherText, byte[] Key, byte[] IV);

    public AES_Base() {
        this.Init();
    }

    public void Dispose() {
        this.Clear();
    }

}
