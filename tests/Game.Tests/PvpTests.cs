using System.Collections.Generic;
using System.Linq;
using Pomelo.DotNetClient;
using Prime31;
using UnityEngine;
using Xunit;

// PvP: with the build's PvP switch on (DefineManager.IsPvp, which nothing in the game sets), a stage
// started from the lobby is a match: PlayManager builds the PvpManager, whose PvpServerManager
// enters PvP room 2100 on the chat server stand-in. The other player here is a chat client in that
// room, sending what its own PvpServerManager would: its start message and game bytes.
public class PvpTests
{
	[Fact]
	public void TwoPlayersInOnePvpRoomExchangeTheirStartMessagesAndTheOthersGameEndEndsTheMatch()
	{
		DefineManager.IsPvp = true;
		try
		{
			using (GameRun run = LobbyTests.ToLobby())
			{
				LobbyTests.StartStage1(run);
				ChatTests.Until(() => PvpServerManager.Instance != null && PvpServerManager.Instance.pc != null);

				// The other player enters the room and gets this player's start message.
				List<JsonObject> heard = new List<JsonObject>();
				PomeloClient bob = ChatTests.Enter(run, "bob", 2100, m => { lock (heard) heard.Add((JsonObject)Json.decode((string)m["msg"])); });
				ChatTests.Until(() => { lock (heard) return heard.Any(m => m["type"].ToString() == "0"); });
				JsonObject start;
				lock (heard) start = heard.First(m => m["type"].ToString() == "0");
				Assert.Equal(run.Account.name, start["userName"]);

				// Its own start message (the same loadout under its name) starts the match.
				start["userName"] = "bob";
				Send(bob, start);
				PvpShowWaveInformItem wave = Singleton<PvpPlayManager>.Instance.showWaveInformItem;
				ChatTests.Until(() => wave.enemyNameSprite.Text == "bob");
				ChatTests.Until(() => PvpServerManager.Instance.isGameStart);
				ChatTests.Until(() => { lock (heard) return heard.Any(m => m["type"].ToString() == "1"); });

				// Both send game bytes. Its summon of a grade-2 unit (10, into its slot 1 at cell 1, 1)
				// is shown here.
				SendGame(bob, 2, 11, 2, 1, 3, 10, 1, 0, 2, 1, 2, 1);
				ChatTests.Until(() => Object.FindObjectsOfType(typeof(DisplayPvpSummonItem)).Cast<DisplayPvpSummonItem>().Any(d => d.nameLabel.Text == GameManager.Instance.GetCharacName(10)));
				// Nothing from it for 3 s: the waiting notice counts down the 30 s it has to come back.
				UnityPlayer.Run(4f);
				Assert.Equal("00:29", GameRun.Live<WaitUI>().restTimeLabel.Text);
				// Its combo skill (50) incapacitation (3) stops this side's units, the pool's unused
				// ones too, with no exception logged.
				System.Func<bool> thrown = GameRun.Exceptions();
				SendGame(bob, 2, 50, 2, 3);
				UnityPlayer.Run(1f);
				Assert.False(thrown());
				// Then its wave-2 monster's pop (a wave ahead: this side's copy of its monster is looked
				// up by that id) and "game end, I lost": this player wins.
				int monIdx = System.Array.FindIndex(Singleton<PvpMonsterManager>.Instance.pvpMonRunArr, r => r != null), monId = StageManager.Instance.monsterInform[1].monId;
				SendGame(bob, 2, 2, 2, 1, 2, monIdx, 1, 1, 1, 0, 3, monId, 2, 0, 2, 1, 1, 0);
				ChatTests.Until(() => PlayManager.Instance.IsGameEnd && PlayManager.Instance.gameOverObj != null);
				Assert.StartsWith("GameClearObj", PlayManager.Instance.gameOverObj.name);
				Assert.Equal(monId, Singleton<PvpMonsterManager>.Instance.pvpMonArr[monIdx].id);
				GameRun.Until(() => GameRun.Scene == "Result");
				bob.disconnect();
			}
		}
		finally
		{
			DefineManager.IsPvp = false;
		}
	}

	// The connection drops during the match: the game logs in again by itself, enters the room
	// again and gets the other player's game bytes on its new connection.
	[Fact]
	public void AfterADropTheMatchGoesOnOverTheNewConnection()
	{
		DefineManager.IsPvp = true;
		try
		{
			using (GameRun run = LobbyTests.ToLobby())
			{
				LobbyTests.StartStage1(run);
				ChatTests.Until(() => PvpServerManager.Instance != null && PvpServerManager.Instance.pc != null);
				List<JsonObject> heard = new List<JsonObject>();
				PomeloClient bob = ChatTests.Enter(run, "bob", 2100, m => { lock (heard) heard.Add((JsonObject)Json.decode((string)m["msg"])); });
				ChatTests.Until(() => { lock (heard) return heard.Any(m => m["type"].ToString() == "0"); });
				JsonObject start;
				lock (heard) start = heard.First(m => m["type"].ToString() == "0");
				start["userName"] = "bob";
				Send(bob, start);
				ChatTests.Until(() => PvpServerManager.Instance.isGameStart);

				bool back = false;
				bob.on("onAdd", _ => back = true);
				PvpServerManager.Instance.pc.disconnect();
				ChatTests.Until(() => back);
				SendGame(bob, 2, 11, 2, 1, 3, 10, 1, 0, 2, 1, 2, 1);
				ChatTests.Until(() => Object.FindObjectsOfType(typeof(DisplayPvpSummonItem)).Cast<DisplayPvpSummonItem>().Any(d => d.nameLabel.Text == GameManager.Instance.GetCharacName(10)));
				bob.disconnect();
			}
		}
		finally
		{
			DefineManager.IsPvp = false;
		}
	}

	// Game bytes: the frame header, then each value in its count of digits (digits, value, ...).
	static void SendGame(PomeloClient client, params int[] values)
	{
		PvpHeader.PvpSend pvpSend = new PvpHeader.PvpSend();
		List<byte> bytes = new List<byte>();
		byte curByte = 0;
		int curCipher = 0;
		pvpSend.EncryptData(5, PlayManager.Instance.TimerFrame, ref bytes, ref curByte, ref curCipher);
		for (int i = 0; i + 1 < values.Length; i += 2)
			pvpSend.EncryptData(values[i], values[i + 1], ref bytes, ref curByte, ref curCipher);
		pvpSend.AddLastByteToList(ref bytes, ref curByte, ref curCipher);
		Send(client, new JsonObject { { "type", 1 }, { "data", bytes.ToArray() } });
	}

	static void Send(PomeloClient client, JsonObject message)
	{
		client.request("chat.chatHandler.send", new JsonObject { { "rid", 2100 }, { "content", Json.encode(message) }, { "from", "bob" } }, _ => { });
	}
}
