using System;
using System.Threading;
using ChatServer;
using Pomelo.DotNetClient;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Chat through the chat server stand-in: the lobby's chat window logs in through ChatManager (gate,
// connector, channel 1), a line typed in it reaches another player's chat window in channel 1, and
// the channel window moves it to another channel.
public class ChatTests
{
	// Frames paced near real time: the chat server answers over real sockets between them.
	static bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		return UnityPlayer.RunUntil(() => { Thread.Sleep(10); return done(); }, seconds);
	}

	// Another player's window in the same channel, logged in as ChatManager logs in its own.
	static PomeloClient Enter(int gatePort, string name, int rid)
	{
		bool ok = false;
		PomeloClient entered = null;
		var gate = new PomeloClient("127.0.0.1", gatePort, ref ok);
		gate.connect(null, _ => gate.request("gate.gateHandler.queryEntry", new JsonObject { { "uid", name } }, entry =>
		{
			gate.disconnect();
			var client = new PomeloClient((string)entry["host"], Convert.ToInt32(entry["port"]), ref ok);
			client.connect(null, __ => client.request("connector.entryHandler.enter",
				new JsonObject { { "username", name }, { "rid", rid } }, users => entered = client));
		}));
		Assert.True(SpinWait.SpinUntil(() => entered != null, 5000));
		return entered;
	}

	// The chat window as the lobby prefab holds it: its three child windows, the big one pointing back.
	static ChatWindow ChatWindowWithChildren(string name)
	{
		var window = new GameObject(name).AddComponent<ChatWindow>();
		window.bigWindow = Child<ChatWin_Child_Big>(window, "bigWindow");
		window.bigWindow.chatWindow = window;
		window.smallWindow = Child<ChatWin_Child_Small>(window, "smallWindow");
		window.centerwindow = Child<ChatWin_Child_Center>(window, "centerwindow");
		return window;
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child.AddComponent<T>();
	}

	[Fact]
	public void ALineTypedInTheChatWindowReachesAnotherPlayerInTheChannelAndTheChannelCanChange()
	{
		UnityPlayer.Reset();
		var server = new StandInChatServer(0, 0);
		server.Start();
		try
		{
			ChatWindow mine = null, theirs = null;
			SceneManager.RegisterScene("ChatTest", () =>
			{
				var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
				gameManager.chatURL = "127.0.0.1";
				gameManager.chatPort = (ushort)server.GatePort;
				var player = new GameObject("PlayerData").AddComponent<PlayerData>();
				player.myName = "alice";
				player.userLevelData = new UserLevelData(0, 100, 7);
				player.myClimbRankData = new ClimbRankData(0, 0, (ClimbScoreInform)null);
				var lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
				lobby.defaultWindow = new GameObject("DefaultWindow").AddComponent<DefaultWindow>();
				mine = lobby.defaultWindow.chatWindow = ChatWindowWithChildren("ChatWindow");
				theirs = ChatWindowWithChildren("OtherPlayersChatWindow");
				theirs.enabled = false; // its Start would log in the lobby's window again
			});
			SceneManager.LoadScene("ChatTest");
			UnityPlayer.Frame();
			new ClimbTopLobby().Init();

			Assert.True(RunUntil(() => mine.bigWindow.channelLabel.text == "Ch.1"));
			theirs.pClient = Enter(server.GatePort, "bob", 1);
			theirs.Set();

			mine.bigWindow.input.value = "hello";
			mine.bigWindow.OnInputData();

			Assert.True(RunUntil(() => theirs.chatContent.Exists(line => line.EndsWith("alice: [-]hello"))));
			Assert.True(RunUntil(() => mine.chatContent.Exists(line => line.EndsWith("alice: [-]hello"))));

			// Changing the channel drops the connection; ChatManager logs in again to the new one.
			var chWin = mine.bigWindow.channelWindow;
			chWin.input = chWin.gameObject.AddComponent<UIInput>();
			chWin.input.value = "5";
			chWin.OnInputData();
			Assert.True(RunUntil(() => mine.bigWindow.channelLabel.text == "Ch.5"));
			Assert.Equal(5, ChatManager.Instance.chNo);
		}
		finally
		{
			server.Stop();
			UnityPlayer.Reset();
		}
	}
}
