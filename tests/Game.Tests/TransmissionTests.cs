using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The request envelope (ConnectServerBase.Transmission) against the game-server stand-in:
// result code 100 hands Data to the callback, 700-702 hand {"errorcode": code - 600}, 1000 is
// ignored, any other code shows NetworkInform's message.
[Collection("Engine")]
public class TransmissionTests : IDisposable
{
    /// <summary>
    /// Each test reads this server's account before and after its requests to see what a request
    /// changed.
    /// </summary>
    readonly GameServer.StandInServer _server;
    /// <summary>
    /// Set when the scene body runs. Its activeSelf tells whether a request ended with the error
    /// popup.
    /// </summary>
    NetworkInform _networkInform;

    public TransmissionTests()
    {
        UnityPlayer.Reset();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new GameServer.StandInServer(port).Start();

        SceneManager.RegisterScene("TransmissionTest", () =>
        {
            GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
            gm.iv = _server.iv;
            gm.newLoginURL = gm.newGameURL = _server.Url + "game";
            gm.BlackScissor = UnityPlayer.Prefab("BlackScissor", typeof(Camera));
            ConnectServer cs = new GameObject("ConnectServer").AddComponent<ConnectServer>();
            cs.showConnecting = new GameObject("showConnecting").AddComponent<ShowConnectingItem>();
            cs.showConnecting_NoBlack = new GameObject("showConnecting_NoBlack").AddComponent<ShowConnectingItem>();
            cs.confirmNetwork = new GameObject("confirmNetwork");
            _networkInform = cs.confirmNetwork.AddComponent<NetworkInform>();
            // The popup starts hidden, so an active popup later means a request was answered with
            // an error.
            cs.confirmNetwork.SetActive(false);
        });
        SceneManager.LoadScene("TransmissionTest");
        // Frames are pumped so the scene load takes effect before any test sends a request.
        UnityPlayer.Frame();
        UnityPlayer.Frame();
    }

    public void Dispose()
    {
        _server.Stop();
        UnityPlayer.Reset();
    }

    /// <summary>
    /// keyAndVals alternates keys and values. Send waits up to 5 seconds for the callback or the
    /// popup, then runs 0.2 seconds more so late effects show. It returns null when no callback
    /// came, as for an ignored code or a shown error.
    /// </summary>
    Dictionary<string, object> Send(string protocol, params string[] keyAndVals)
    {
        Dictionary<string, object> got = null;
        ConnectServer.Instance.DirectTransmission(keyAndVals, protocol, false, res => got = res);
        UnityPlayer.RunUntil(() => got != null || _networkInform.gameObject.activeSelf, 5f);
        UnityPlayer.Run(0.2f);
        return got;
    }

    [Fact]
    public void Code100GivesDataToTheCallerAndLoginSetsTheNumericIdAndSession()
    {
        // The account holds gold as an int, while decoded JSON numbers are long, so the expected
        // value is cast to long.
        Assert.Equal((long)_server.account.money["gold"], Send("ReqGetMyData")["gold"]);

        ConnectServer.Instance.LoginMyServer("player", "player@example");
        Assert.True(UnityPlayer.RunUntil(() => !string.IsNullOrEmpty(PlayerData.Instance.privateID), 5f));

        Assert.Equal(_server.account.userId, PlayerData.Instance.privateID);
        // privateID must be the server's numeric userId, not the login name.
        Assert.True(char.IsDigit(PlayerData.Instance.privateID[0]));
        Assert.False(string.IsNullOrEmpty(PlayerData.Instance.session));
    }

    [Theory]
    [InlineData(100, "ReqBuyResource", "goodsId", "9999")]
    [InlineData(101, "ReqBuyMana", "price", "99999999")]
    [InlineData(102, "ReqCheckReceipt", "purchaseState", "1")]
    public void Codes700To702ReachTheCallerAsErrorcodeAndChangeNothing(int errorcode, string protocol, string key, string val)
    {
        int jewel = _server.account.money["jewel"], gold = _server.account.money["gold"];
        Dictionary<string, string> fields = new Dictionary<string, string> {
            { "orderId", "order-1" }, { "packageName", "game" }, { "productId", "jewel_100" }, { "purchaseTime", "0" },
            { "purchaseState", "0" }, { "purchaseToken", "token" }, { "signature", "sig" } };
        // Each case overrides one field so that the server refuses the request. Its code 700, 701
        // or 702 reaches the caller as errorcode 100, 101 or 102 (code minus 600).
        fields[key] = val;
        List<string> keyAndVals = new List<string>();
        foreach (KeyValuePair<string, string> kv in fields) { keyAndVals.Add(kv.Key); keyAndVals.Add(kv.Value); }

        Dictionary<string, object> res = Send(protocol, keyAndVals.ToArray());

        Assert.Equal(errorcode, Convert.ToInt32(res["errorcode"]));
        // The callback gets a dictionary holding only errorcode, while money stays the same and no
        // popup is shown.
        Assert.Single(res);
        Assert.Equal(jewel, _server.account.money["jewel"]);
        Assert.Equal(gold, _server.account.money["gold"]);
        Assert.False(_networkInform.gameObject.activeSelf);
    }

    [Fact]
    public void Code1000IsIgnoredAndAPaidReceiptDeliversOnce()
    {
        string[] receipt = { "orderId", "order-2", "packageName", "game", "productId", "jewel_100", "purchaseTime", "0",
            "purchaseState", "0", "purchaseToken", "token", "signature", "sig" };
        int jewel = _server.account.money["jewel"];

        Assert.NotNull(Send("ReqCheckReceipt", receipt));
        // The same order sent again is answered with code 1000, which is ignored, so no callback
        // runs and Send returns null.
        Assert.Null(Send("ReqCheckReceipt", receipt));

        // Jewels rise by 100 just once, from the first send.
        Assert.Equal(jewel + 100, _server.account.money["jewel"]);
        Assert.False(_networkInform.gameObject.activeSelf);
    }

    [Fact]
    public void ACallbackThatThrowsDoesNotSendItsRequestAgain()
    {
        int gold = _server.account.money["gold"], calls = 0;

        // The callback throws on purpose. Four seconds of frames leave time for any resend, and a
        // single call with a single 100 gold charge shows the request went out once.
        ConnectServer.Instance.DirectTransmission(new[] { "price", "100" }, "ReqBuyMana", false, res => { calls++; throw new InvalidOperationException("callback"); });
        UnityPlayer.Run(4f);

        Assert.Equal(1, calls);
        Assert.Equal(gold - 100, _server.account.money["gold"]);
    }

    [Fact]
    public void AnUnknownProtocolShowsNetworkInformWithItsCode()
    {
        Assert.Null(Send("ReqNoSuchProtocol"));

        Assert.True(_networkInform.gameObject.activeSelf);
        Assert.Equal(string.Format(Localization.Get("@NetworkErrorMessage"), 404), _networkInform.informLabel.text);
    }
}
