/*
 * Checks that MyAES encryption changes the text and that decrypting with the same first and last
 * arguments gives back all of it, line breaks included.
 */
using Xunit;

public class SecurityTests
{
    [Fact]
    public void AesEnvelopeRoundTripsTheWholeText()
    {
        var aes = new MyAES();
        string iv = "0123456789abcdef";
        string sealedText = aes.EncryptRJ256(iv, "{\"Protocol\":\"ReqTest\"}", iv);
        Assert.NotEqual("{\"Protocol\":\"ReqTest\"}", sealedText);
        Assert.Equal("{\"Protocol\":\"ReqTest\"}", aes.DecryptRJ256(iv, sealedText, iv));
        Assert.Equal("first\nsecond", aes.DecryptRJ256(iv, aes.EncryptRJ256(iv, "first\nsecond", iv), iv));
    }
}
