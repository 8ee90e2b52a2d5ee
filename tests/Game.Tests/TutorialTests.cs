using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Stage 499 plays its script to the clear and the NPCs' meeting, saves tutorial level 1 on the
	// server and hands over to the lobby.
	[Fact]
	public void Stage499RaisesTheTutorialLevelAndHandsOverToTheLobby()
	{
		using (GameRun run = new GameRun(false))
		{
			IntroTests.ReachStage499();
			GameRun.Until(() => GameRun.Scene == "Lobby", 600f);
			Assert.Equal(1u, run.Account.tutoLevel);
			Assert.Equal(1u, PlayerData.Instance.tutoLevel);
		}
	}

	// A typed command of the start (a tap goes through the tutorial's click filter first).
	static void Type(string line)
	{
		Assert.True(Program.Run(line.Split(' ')), line);
	}

	// A touch on the screen where the main camera shows a point above the object's foot.
	static void Touch(Transform tf, float up)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(tf.position + Vector3.up * up);
		Type("touch " + Mathf.Round(p.x) + " " + Mathf.Round(p.y));
	}

	// Stage 1's tutorial notice on the screen.
	static bool Notice(string key)
	{
		return System.Array.Exists(Object.FindObjectsOfType(typeof(MyDynamicStringSprite)), s => ((MyDynamicStringSprite)s).text == Localization.Get(key));
	}

	// A new player past stage 499 (the server's account at tutorial level 1, no name, the book a
	// new account starts with: 10 grown) comes into the lobby's naming step: an empty name is
	// refused, a name moves the level on to Tuto2, whose filter lets only the world map's button
	// through, then only chapter 1, then leads to stage 1. Stage 1 runs the first tutorial
	// (Stage1) step by step to its clear: the line read, the unit 1 it brings out, a unit moved, a
	// kill, the grade upgrader touched, the next wave, that unit 1 composed with the 3 into 10,
	// the compose chart opened and closed, the last wave cleared; the clear moves the level on to
	// 3 and gives the characters Tuto3 needs.
	[Fact]
	public void ANewPlayerIsNamedAndTuto2LeadsToTheWorldMapAndStage1sTutorialToItsClear()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 1; }))
		{
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto1)) != null);
			IntroTests.NextLine();
			InputNameWindow window = null;
			GameRun.Until(() => (window = Object.FindObjectOfType(typeof(InputNameWindow)) as InputNameWindow) != null, 5f);
			UnityPlayer.Run(1f);
			Type("tap InputNameWindow OnInputData");
			UnityPlayer.Run(1f);
			Assert.False(window.badWordObj.activeSelf); // the button refuses it: its collider is off
			Assert.Equal(1u, run.Account.tutoLevel);
			Type("type InputNameWindow Hero");
			Type("tap InputNameWindow OnInputData");
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto2)) != null, 5f);
			Assert.Equal(2u, run.Account.tutoLevel);
			Assert.Equal("Hero", MainLobby.Instance.mainWindow.userNameLabel.text);
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnGoToCharacScene");
			Assert.Equal(Localization.Get("#LobbyTutorial_GoAdventure"), LobbyTests.Popup);
			Assert.Null(Object.FindObjectOfType(typeof(WorldMapWindow)));
			Type("tap MainWindow OnGoToWorldMap");
			UnityPlayer.Run(2f);
			Type("tap LobbyEventReciever OnGoToCharacScene");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectChapter1"), LobbyTests.Popup);
			Type("tap WorldMapWindow OnEnterChapter 1");
			Type("tap LobbyEventReciever OnGoToCharacScene");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectStage1"), LobbyTests.Popup);

			Type("tap SelectStageItem#7 OnEnterStage self.stageId self");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnGameStart");
			GameRun.Until(() => Object.FindObjectOfType(typeof(Stage1)) != null && PlayManager.Instance.isGameStart, 30f);
			PlayManager pm = PlayManager.Instance;
			System.Collections.Generic.List<Character> units = CharacManager.Instance.characList;
			IntroTests.NextLine();
			GameRun.Until(() => Notice("#Tutorial1_MoveCharac"), 5f);
			Assert.Equal(2, units.FindAll(u => u.id == 1).Count);
			Assert.Equal((int)PlayManager.TimerStatus.GAMEOVER, pm.timerStatus);
			Type("drag 640 355 800 300");
			GameRun.Until(() => Notice("#Tutorial1_SelectSoulShop"), 15f);
			Assert.Equal(1, pm.StageLevel.Value);
			UnityPlayer.Run(2f);
			Touch(pm.gradeUpgraderTf, 0f);
			GameRun.Until(() => Notice("#Tutorial1_Compose"), 50f);
			Assert.Equal(2, pm.StageLevel.Value);
			UnityPlayer.Run(2f);
			Character one = units.Find(u => u.id == 1);
			Touch(one.tf, one.height * 0.5f);
			// the compose chart's button stays off until the tutorial leads to it: a tap on it is refused
			Type("tap UIEventReceiver OnShowComposeChart MyUIButton#2");
			Assert.False(pm.IsShowingCCC);
			Type("tap UIEventReceiver OnCompose ShowComposeText#1");
			GameRun.Until(() => Notice("#Tutorial1_TouchComposeChart"), 5f);
			Assert.Equal(10, one.id);
			Type("tap MyUIButton#2 Invoke");
			UnityPlayer.Run(1f);
			Assert.True(pm.IsShowingCCC);
			Type("tap MyUIButton#1 Invoke");
			Assert.False(pm.IsShowingCCC);
			GameRun.Until(() => pm.timerStatus == (int)PlayManager.TimerStatus.GAMEOVER && System.Array.Exists(Object.FindObjectsOfType(typeof(ConversationBox)), b => ((ConversationBox)b).objs.activeSelf), 120f);
			IntroTests.NextLine();
			GameRun.Until(() => run.Account.tutoLevel == 3u, 30f);
			Assert.Equal(1, run.Account.stageClears[1]);
			foreach (int c in new[] { 50, 61, 52 })
				Assert.True(run.Account.characs.ContainsKey(c));
		}
	}

	// A player back from stage 1 (tutorial level 3, owning Valkyrie's compose materials) follows
	// Tuto3: only the character screen's button passes, then Valkyrie's class and icon, her gold
	// purchase and the new-character window's close save level 4; the main screen then loads Tuto4.
	[Fact]
	public void Tuto3LeadsToValkyriesPurchaseAndHandsOverToTuto4()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 3; a.name = "Hero"; a.stageLevel = 1; a.stageClears[1] = 1; foreach (int c in new[] { 50, 61, 52 }) a.characs[c] = 10; }))
		{
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto3)) != null);
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap MainWindow OnGoToWorldMap");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectCharacUI"), LobbyTests.Popup);
			Type("tap LobbyEventReciever OnGoToCharacScene");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnCharacTap true 4 UIToggle#5");
			UnityPlayer.Run(2f);
			Type("tap LobbyEventReciever OnClickCharac CharacIconItem#4 CharacIconItem#4");
			UnityPlayer.Run(1f);
			Type("tap CharacInformWindow OnBuyCharacter 0 CharacBuyItem#1.characId");
			Type("tap ConfirmWindow OnConfirm");
			GameRun.Until(() => run.Account.characs.ContainsKey(100), 5f);
			UnityPlayer.Run(2f);
			Assert.Equal(3u, run.Account.tutoLevel);
			Type("tap LobbyEventReciever OnCloseParentObj UIEventTrigger#1");
			GameRun.Until(() => run.Account.tutoLevel == 4u, 5f);
			UnityPlayer.Run(3f);
			Type("tap CharacInformWindow OnShutDownCharacInform");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto4)) != null, 5f);
		}
	}

	// A player at tutorial level 3 whose Valkyrie is already grown skips Tuto3's steps: level 4 is
	// saved and Tuto3 hands over to Tuto4 at once.
	[Fact]
	public void Tuto3WithValkyrieGrownSavesItsLevelAndHandsOverToTuto4()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 3; a.name = "Hero"; a.stageLevel = 1; a.stageClears[1] = 1; a.characs[100] = 10; }))
		{
			GameRun.Until(() => run.Account.tutoLevel == 4u);
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto4)) != null, 5f);
			Assert.Null(Object.FindObjectOfType(typeof(Tuto3)));
		}
	}

	// Stage 31's tutorial (the player's furthest stage is 31) points at the gambler (unit 450): a
	// tap on it subscribes the release handler and the release takes it off again, so after two
	// taps and releases a third tap leaves it subscribed once; the tap's arrow stays on its spot,
	// the arrow the release set following the gambler stopped.
	[Fact]
	public void Stage31sGamblerTappedAndReleasedTwiceKeepsOneReleaseHandler()
	{
		using (GameRun run = new GameRun(true))
		{
			run.Account.stageLevel = 30;
			PlayManager pm = PlayTests.StartStage(31);
			IntroTests.NextLine();
			GameRun.Until(() => pm.ac_np_TouchCharacAction != null, 5f);
			Character gambler = pm.gamblerTf.GetComponent<Character>();
			for (int i = 0; i < 2; i++)
			{
				PlayTests.Tap(pm, gambler);
				pm.ShutDownStatus();
			}
			PlayTests.Tap(pm, gambler);
			Assert.Single(pm.cb_ReleaseCharacAction.GetInvocationList());
			UnityPlayer.Run(0.5f);
			Transform arrow = DialogManager.GetManager().ConversationBoxObj.transform.Find("Arrow_LookLow(Clone)");
			Assert.True(arrow.gameObject.activeSelf);
			Assert.Equal(new Vector3(750, -120), arrow.localPosition);
		}
	}

	// From level 10 each screen's button starts its serve tutorial once: a weapon equipped (then a
	// touch), an artifact equipped, the skill point and the shop lines read, each adding its top
	// bit to the level the server stores.
	[Fact]
	public void TheServeTutorialsRunOnTheirScreensAndMarkTheLevel()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 10; a.name = "Hero"; }))
		{
			UnityPlayer.Run(5f);
			Type("tap ConfirmWindow OnConfirm");
			Type("tap LobbyEventReciever OnGoToWeaponScene");
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnClickWeapon WeaponIconItem#10");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnEquipInWeaponInform");
			Type("tap LobbyEventReciever OnClickLinkWeapon WeaponIconItem#3 2");
			GameRun.Until(() => run.Account.tutoLevel == 0x8000000Au, 5f);
			UnityPlayer.Run(2f);
			Type("touch 640 360");
			GameRun.Until(() => Object.FindObjectOfType(typeof(TutoWeapon)) == null, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnGoToArtifactScene");
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnClickArtifact ArtifactItem#5");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnEquipInArtifactInform");
			Type("tap LobbyEventReciever OnClickLinkArtifact 0 ArtifactItem#1");
			GameRun.Until(() => run.Account.tutoLevel == 0xC000000Au && Object.FindObjectOfType(typeof(TutoMagic)) == null, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnGoToSkillPointScene");
			IntroTests.NextLine();
			GameRun.Until(() => run.Account.tutoLevel == 0xE000000Au && Object.FindObjectOfType(typeof(TutoSkillPoint)) == null, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnClickGoToShopScene");
			IntroTests.NextLine();
			GameRun.Until(() => run.Account.tutoLevel == 0xF000000Au, 5f);
		}
	}
}
