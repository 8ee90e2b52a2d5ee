using System;
using System.Linq;
using System.Threading;
using Pomelo.DotNetClient;
using Prime31;
using UnityEngine;
using Xunit;

// Chat from the Lobby: the lobby's chat window logs in through ChatManager to the chat server
// stand-in (channel 1); another player's chat client in the same channel hears a line typed in it,
// and a line from that player shows in the lobby's chat list.
public class ChatTests
{
	// Frames paced near real time: the chat server answers over real sockets between them.
	internal static void Until(Func<bool> done)
	{
		GameRun.Until(() => { Thread.Sleep(5); return done(); }, 30f);
	}

	// Another player's chat client in channel rid, logged in as ChatManager logs in (gate, then
	// connector); heard collects the onChat pushes it gets.
	internal static PomeloClient Enter(GameRun run, string name, int rid, Action<JsonObject> heard)
	{
		bool ok = false;
		PomeloClient entered = null;
		PomeloClient gate = new PomeloClient("127.0.0.1", run.start.chat.GatePort, ref ok);
		gate.connect(null, _ => gate.request("gate.gateHandler.queryEntry", new JsonObject { { "uid", name } }, entry =>
		{
			gate.disconnect();
			PomeloClient client = new PomeloClient((string)entry["host"], Convert.ToInt32(entry["port"]), ref ok);
			client.connect(null, __ =>
			{
				client.on("onChat", heard);
				client.request("connector.entryHandler.enter", new JsonObject { { "username", name }, { "rid", rid } }, users => entered = client);
			});
		}));
		Assert.True(SpinWait.SpinUntil(() => entered != null, 5000));
		return entered;
	}

	[Fact]
	public void ALineTypedInTheLobbysChatReachesAnotherPlayerInTheChannelAndTheirsShowsInTheList()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			DefaultWindow header = GameRun.Live<LobbyManager>().defaultWindow;
			ChatWindow chat = header.chatWindow;
			Until(() => chat.bigWindow.channelLabel.text == "Ch.1");
			JsonObject heard = null;
			PomeloClient bob = Enter(run, "bob", 1, m => heard = m);

			header.OpenChatWindow();
			Assert.True(chat.bigWindow.input.gameObject.activeInHierarchy);
			chat.bigWindow.input.value = "hello";
			chat.bigWindow.OnInputData();
			Until(() => heard != null);
			Assert.EndsWith("|hello", (string)heard["msg"]);
			Assert.Equal(run.Account.name, heard["from"]);

			bob.request("chat.chatHandler.send", new JsonObject { { "rid", 1 }, { "content", "0|3|2|hi" }, { "from", "bob" }, { "target", "*" } }, _ => { });
			// shown in the list
			Until(() => chat.bigWindow.gridTf.GetComponentsInChildren<ChatItem>().Any(i => i.chatLabel.text.EndsWith("bob: [-]hi")));
			bob.disconnect();
		}
	}

	// Typing a channel number in the channel window drops the connection; ChatManager logs in
	// again to that channel. Out of range numbers change nothing.
	[Fact]
	public void TheChannelWindowMovesTheLobbysChatToAnotherChannel()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			ChatWin_Child_Big big = GameRun.Live<LobbyManager>().defaultWindow.chatWindow.bigWindow;
			Until(() => big.channelLabel.text == "Ch.1");
			big.OnOpenChannelWindow();
			big.channelWindow.input.value = "1000";
			big.channelWindow.OnInputData();
			Assert.Equal(1, ChatManager.Instance.chNo);
			big.channelWindow.input.value = "5";
			big.channelWindow.OnInputData();
			Until(() => big.channelLabel.text == "Ch.5");
			Assert.False(big.channelWindow.gameObject.activeSelf);
		}
	}
}
