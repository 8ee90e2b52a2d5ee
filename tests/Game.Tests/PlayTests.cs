using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// A returning player at the title's touch-to-start prompt starts a stage the way the lobby's
	// start button does (the stage id, then the ToPlay loading scene), until the Play scene runs.
	internal static PlayManager StartStage(int stageId)
	{
		TitleEventReceiver title = GameRun.Live<TitleEventReceiver>();
		GameRun.Until(() => title.plzTouchObj.activeSelf);
		return Play(stageId);
	}

	internal static PlayManager Play(int stageId)
	{
		GameManager.Instance.curStageId.Value = stageId;
		TaldaNix.TaldaNixManager.LoadScene("ToPlay");
		GameRun.Until(() => GameRun.Scene == "Play" && PlayManager.Instance != null && PlayManager.Instance.isGameStart);
		return PlayManager.Instance;
	}

	static int Monsters { get { return MonsterManager.Instance.monsterList.Count; } }

	// A stage whose story prefab adds nothing (StageDialog with no dialog file) and whose server
	// numbers are chapter 1's, for the play tests that are not about a tutorial; stage 1 runs the
	// first tutorial (Stage1).
	internal const int PlainStage = 0;

	internal static GameObject Button(int id)
	{
		GameObject b = new GameObject("button");
		b.AddComponent<ID>().id = id;
		return b;
	}

	static System.Collections.Generic.List<Character> Units { get { return CharacManager.Instance.characList; } }

	// A tap on a unit: touched, then released in place (its status panel opens).
	internal static void Tap(PlayManager pm, Character unit)
	{
		pm.ClickedTf = unit.tf;
		pm.ClickedMyCharac(false);
		pm.ShowStatus();
	}

	// A finger on the screen at a point of the field (Input's one touch), for one frame.
	static void Touch(PlayManager pm, Vector2 world)
	{
		Input.touches = new[] { new Touch { position = pm.MainCam.WorldToScreenPoint(world) } };
		UnityPlayer.Frame();
	}

	// A unit dragged to another spot of the field walks there and holds the tile it stops on; the
	// tile it left is free. Dragged onto the story zone, it goes in.
	[Fact]
	public void AUnitDraggedToAnotherTileWalksThereAndStandsOnIt()
	{
		using (GameRun run = new GameRun(true))
		{
			PlayManager pm = StartStage(PlainStage);
			GameRun.Until(() => Units.Count == 4, 10);
			Character unit = Units[0];
			GameRun.Until(() => !unit.run.IsRunning, 5);
			Vector2 from = unit.myPos, to = from + new Vector2(6f, -3f);
			int[][] tiles = pm.usingPos[(int)Location.normal];
			IntVector2 fromTile = pm.Pos2Index(from, Location.normal);
			int held = tiles[fromTile.y][fromTile.x];

			// The finger lands on the unit's body, slides to the spot and lifts.
			Touch(pm, from + Vector2.up * unit.height * 0.5f);
			Assert.Same(unit, pm.focusingCharac);
			Touch(pm, to);
			Touch(pm, to);
			Input.touches = new Touch[0];
			UnityPlayer.Frame();

			// The walk runs on the run worker, which may take all its steps in one batch between two
			// frames: the unit has left its spot and stopped.
			GameRun.Until(() => !unit.run.IsRunning && unit.myPos != from, 5);
			IntVector2 tile = pm.Pos2Index(unit.myPos, Location.normal);
			Assert.True(Vector2.Distance(unit.myPos, to) < 4f, "stopped at " + unit.myPos);
			Assert.NotEqual(fromTile.x * 100 + fromTile.y, tile.x * 100 + tile.y);
			Assert.Equal(1, tiles[tile.y][tile.x]);
			Assert.Equal(held - 1, tiles[fromTile.y][fromTile.x]);

			// Dragged onto the map's story zone, which shows while the finger is on it, it goes in.
			// On the way, over the inventory zone, the goal marker stands at that zone's door.
			Transform zone = pm.mainBgComp.transform.FindChild("StoryZone");
			Touch(pm, unit.myPos + Vector2.up * unit.height * 0.5f);
			Touch(pm, pm.mainBgComp.transform.FindChild("InventoryZone").position);
			Assert.Equal(pm.Main_2_Inven_Pos, (Vector2)GameObject.Find("ShowGoal(Clone)").transform.position);
			Touch(pm, zone.position);
			Assert.True(zone.GetComponent<MeshRenderer>().enabled);
			Input.touches = new Touch[0];
			UnityPlayer.Frame();
			GameRun.Until(() => unit.run.MyLocation == Location.storyZone, 10);
			Assert.Equal(Location.storyZone, pm.GetLocation(unit.myPos));
			Assert.False(zone.GetComponent<MeshRenderer>().enabled);
		}
	}

	// The stage's opening units come out; two of the same unit compose into the unit the chart
	// names, selling a unit gives back its grade's soul price.
	[Fact]
	public void UnitsComposeAndSell()
	{
		using (GameRun run = new GameRun(true))
		{
			// Only units grown in the book (evolve exp 10) can be composed into: this player has
			// grown unit 18.
			run.Account.characs[18] = 10;
			PlayManager pm = StartStage(PlainStage);
			GameRun.Until(() => Units.Count == 4, 10);
			Assert.Equal(new[] { 0, 0, 1, 2 }, Units.Select(u => u.id).OrderBy(i => i));

			// A tap on a unit 0, then its compose button 0: the other unit 0 is used up and the
			// tapped one becomes unit 18 (grade 2).
			Character tapped = Units.First(u => u.id == 0);
			Tap(pm, tapped);
			Assert.Same(tapped, pm.focusingCharac);
			GameRun.Until(() => tapped.IsCanCompose[0], 2);
			UIEventReceiver ui = GameRun.Live<UIEventReceiver>();
			ui.OnCompose(Button(0));
			GameRun.Until(() => Units.Count == 3, 2);
			Assert.Equal(18, tapped.id);
			Assert.Equal(2, tapped.grade);

			// Selling it gives back the grade-2 price.
			int soul = pm.Soul;
			Tap(pm, tapped);
			ui.OnSell(null);
			Assert.Equal(soul + 100, pm.Soul);
			Assert.DoesNotContain(tapped, Units);
		}
	}

	// Stage 11 (2-1): its first boss carries the server's first boss skill, which makes the other
	// monsters immune to damage.
	[Fact]
	public void WavesPopMonstersOnTheTimerABossWaveOpensItsPortalAndTheLimitEndsTheGame()
	{
		using (GameRun run = new GameRun(true))
		{
			PlayManager pm = StartStage(11);
			StageManager sm = StageManager.Instance;
			Assert.Equal(0, pm.StageLevel.Value);
			// Nobody will fight: the opening units are sold before the first wave.
			UIEventReceiver ui = GameRun.Live<UIEventReceiver>();
			GameRun.Until(() => Units.Count == 4, 10);
			while (Units.Count > 0)
			{
				Tap(pm, Units[0]);
				ui.OnSell(null);
			}

			// The first wave comes when the 10 s before it run out, and pops its monsters one a
			// second along the path.
			GameRun.Until(() => pm.StageLevel.Value == 1, 15);
			Assert.Equal(sm.waveTimerFrame[0], pm.WaveTimer);
			GameRun.Until(() => Monsters == 3, 5);
			Character mon = MonsterManager.Instance.monsterList[0];
			Assert.Equal(sm.monsterInform[0].monId, mon.id);
			Assert.True(pm.FlowTime >= 2);

			// Once a wave has popped all its monsters the skip is offered; skipping brings the
			// next wave at once.
			for (int wave = 2; wave <= sm.bossWave[0] + 1; wave++)
			{
				GameRun.Until(() => !pm.IsPoppingMonsters, 15);
				ui.OnFastForward(null);
				Assert.Equal(wave, pm.StageLevel.Value);
			}

			// The boss wave pops its boss alone, out of the boss portal.
			GameRun.Until(() => MonsterManager.Instance.monsterList.Any(m => m.hp.isBoss), 5);
			Assert.Equal(sm.monsterInform[sm.bossWave[0]].monId, MonsterManager.Instance.monsterList.First(m => m.hp.isBoss).id);
			Assert.Equal(1, MonsterManager.Instance.monsterList.Count(m => m.hp.isBoss));
			GameRun.Until(() => MonsterManager.Instance.monsterList.Where(m => !m.hp.isBoss).All(m => m.Buffs.Any(b => b.debuffType == DebuffType.antiDamage)), 1);

			// With nobody fighting, the field fills up until the count passes the limit: game over.
			while (pm.timerStatus != (int)PlayManager.TimerStatus.GAMEOVER)
			{
				GameRun.Until(() => !pm.IsPoppingMonsters || pm.timerStatus == (int)PlayManager.TimerStatus.GAMEOVER, 15);
				ui.OnFastForward(null);
				GameRun.Until(() => pm.IsPoppingMonsters || pm.timerStatus == (int)PlayManager.TimerStatus.GAMEOVER, 2);
			}
			Assert.True(Monsters - pm.EventObjCount > sm.MaxMonCount.Value);
			int lastWave = pm.StageLevel.Value, gold = run.Account.money["gold"], exp = run.Account.money["exp"], level = run.Account.level;
			System.Collections.Generic.Dictionary<string, object> table = GameServer.Account.Stage(11);

			// The game-over screen leads to the result screen, which asks the server for the
			// waves' rewards: they are added to the account and to PlayerData.
			GameRun.Until(() => GameRun.Scene == "Result", 30);
			GameRun.Until(() => run.Account.money["gold"] != gold, 10);
			Assert.Equal(gold + (int)table["waveGold"] * lastWave, run.Account.money["gold"]);
			Assert.Equal(exp + (int)table["waveExp"] * lastWave, run.Account.money["exp"] + run.Account.maxExp * (run.Account.level - level));
			GameRun.Until(() => PlayerData.Instance.gold.Value == run.Account.money["gold"], 10);
		}
	}

	// The tutorial stage's script brings out its heroes against the field of monsters; hero 214's
	// skill 104 (ContinueDeBuff_R) keeps a defence debuff of level 50 on the monsters within its
	// range (40 frames, given again every 20): their defence drops by it.
	[Fact]
	public void AHerosSkillLandsItsDebuffOnTheMonstersInItsRange()
	{
		using (new GameRun(false))
		{
			IntroTests.ReachStage499();
			Buff def = null;
			GameRun.Until(() => (def = MonsterManager.Instance.monsterList.SelectMany(m => m.Buffs).FirstOrDefault(b => b.bufId == 104)) != null, 60);
			Character mon = MonsterManager.Instance.monsterList.First(m => m.Buffs.Contains(def));
			Assert.Equal(214, def.giveDeskCharac.id);
			Assert.Equal(DebuffType.def, def.debuffType);
			Assert.Equal(50f, def.bufLevel.Value);
			Assert.InRange(def.endTimerFrame - PlayManager.Instance.TimerFrame, 1, 40);
			Assert.True(mon.hp.BonusDef.Value <= -50f);
		}
	}

	// A stage played to its end at the speed button's 1.5x: the soul the kills give goes to the
	// grade upgrader (grade 1, the opening units' grade), the first boss's dark soul to the
	// gambler's unit (a unit of a higher grade, if it wins). The last boss killed clears the
	// stage; the result screen shows the clear and reveals the rewards' icons, and the server gives the waves' gold and exp, the
	// clear's rewards (the jewels and exp the lobby lists) and records the clear. The player has a
	// weapon equipped (its row in the play's weapon inform window).
	[Fact]
	public void TheArmyGrownWithTheSoulItEarnsClearsTheStageAndTheResultGivesTheClearRewards()
	{
		using (GameRun run = new GameRun(true))
		{
			run.Account.weaponEquip[0] = (int)run.Account.weapons[0]["tableId"];
			int gold = run.Account.money["gold"], jewel = run.Account.money["jewel"], exp = run.Account.money["exp"], level = run.Account.level, clears;
			run.Account.stageClears.TryGetValue(PlainStage, out clears);
			System.Collections.Generic.Dictionary<string, object> table = GameServer.Account.Stage(PlainStage);
			int waves = ((int[])table["waveTimer"]).Length;
			PlayManager pm = StartStage(PlainStage);
			UIEventReceiver ui = GameRun.Live<UIEventReceiver>();
			Assert.True(Program.Run("tap UIEventReceiver OnX2 PlayUI.x2ButtonSprite".Split(' ')));
			Assert.Equal(1.5f, Time.timeScale);
			GameRun.Until(() => Units.Count == 4, 10);
			Func<Transform, int, bool> press = (tf, idx) =>
			{
				Character c = tf.GetComponent<Character>();
				Tap(pm, c);
				if (!UnityPlayer.RunUntil(() => c.IsCanCompose[idx], 2f)) return false;
				ui.OnCompose(Button(idx));
				return true;
			};
			int[][] upgrades = ComposeChartManager.Instance.composeChart[452];
			for (int i = 0; i < 600 && pm.timerStatus != (int)PlayManager.TimerStatus.GAMEOVER; i++)
			{
				UnityPlayer.Run(0.5f);
				if (pm.DarkSoul >= 3) press(pm.gamblerTf, 1);
				if (pm.Soul >= upgrades[0][2]) press(pm.gradeUpgraderTf, 0);
			}
			Assert.Equal(waves, pm.StageLevel.Value);
			Assert.Equal(2, pm.bossKillCount.Value);
			Assert.Equal(0, Monsters - pm.EventObjCount);

			GameRun.Until(() => GameRun.Scene == "Result", 30);
			GameRun.Until(() => run.Account.money["jewel"] != jewel, 10);
			Assert.Equal(gold + (int)table["waveGold"] * waves, run.Account.money["gold"]);
			Assert.Equal(jewel + ((int[])table["rewardCount"])[1], run.Account.money["jewel"]);
			Assert.Equal(exp + (int)table["waveExp"] * waves + ((int[])table["rewardCount"])[2], run.Account.money["exp"] + run.Account.maxExp * (run.Account.level - level));
			Assert.Equal(clears + 1, run.Account.stageClears[PlainStage]);
			GameRun.Until(() => PlayerData.Instance.gold.Value == run.Account.money["gold"], 10);
			Assert.Contains("@StageClear", LobbyTests.Labels());
			GameRun.Until(() => Resources.FindObjectsOfTypeAll(typeof(RewardItem)).Cast<RewardItem>().Any(r => r.rewardType == (int)RewardType.gold && r.gameObject.activeInHierarchy), 10);

			// Back in the lobby, the level-up popup shows the levels' tiers and the hearts.
			GameRun.Live<ResultEventManager>().OnGoToLobby(null);
			GameRun.Until(() => LobbyManager.Instance != null && LobbyManager.Instance.userTierUpWindow.gameObject.activeSelf, 30);
			Assert.Equal("tier" + PlayerData.Instance.GetLevelTier(run.Account.level), LobbyManager.Instance.userTierUpWindow.curTierSprite.spriteName);
			Assert.Equal(run.Account.maxHeart.ToString(), LobbyManager.Instance.userTierUpWindow.curMaxHeartLabel.text);
		}
	}
}
