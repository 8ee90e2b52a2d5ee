using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The battle's rules in a stage started from the Lobby (one with no tutorial): damage, buffs, the gambler's gambles.
public class BattleRulesTests
{
	static PlayManager Stage(GameRun run)
	{
		PlayTests.Play(PlayTests.PlainStage);
		GameRun.Until(() => CharacManager.Instance.characList.Count == 4, 10);
		return PlayManager.Instance;
	}

	// A unit's hits on a fresh monster armoured (defence +50) and cursed (magic +50%) by debuffs:
	// under 1 is no hit; a critical physical hit is attack x critical value x the attributes' gap,
	// cut by def/(def+50); magic skips defence and is amplified; a killing hit removes the monster
	// and counts the kill for the stage and the unit.
	[Fact]
	public void AUnitsHitsLowerAMonstersHpByTheFormula()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			Stage(run);
			GameRun.Until(() => MonsterManager.Instance.monsterList.Count > 0, 20);
			Character mon = MonsterManager.Instance.monsterList[0], unit = CharacManager.Instance.characList
				.OrderBy(u => new[] { -1, 2 }.Contains(mon.hp.AttributeType - u.AttributeType) ? 0 : 1).First();
			Singleton<BuffCollectManager>.Instance.GiveDeBuff(mon, unit, DebuffType.defUp, 600, 50f, 901);
			Singleton<BuffCollectManager>.Instance.GiveDeBuff(mon, unit, DebuffType.magicPowerAmplify, 600, 50f, 902);
			UnityPlayer.Frame();
			Hp hp = mon.hp;
			float p = unit.attack.AttackPower.Value, cri = unit.attack.CriVal.Value, def = hp.TotalDef, full = hp.CurHp;
			Assert.Equal(50f, def);
			int gap = hp.AttributeType - unit.AttributeType;
			float physical = p * cri * (gap == -1 || gap == 2 ? 1.2f : gap == 1 || gap == -2 ? 0.8f : 1f);
			hp.GetDamage(unit, 0.5f, unit.AttributeType, cri);
			Assert.Equal(full, hp.CurHp);
			hp.GetDamage(unit, p, unit.AttributeType, cri);
			Assert.Equal(full - physical * 0.5f, hp.CurHp, 2);
			float left = hp.CurHp;
			hp.GetMagicalDamage(unit, p, 30);
			Assert.Equal(left - p * 1.5f, hp.CurHp, 2);

			int kills = PlayManager.Instance.monKillCount.Value, unitKills = unit.KillCount;
			Assert.True(hp.GetTrueDamage(unit, hp.CurHp));
			UnityPlayer.Frame();
			Assert.DoesNotContain(mon, MonsterManager.Instance.monsterList);
			Assert.Equal(kills + 1, PlayManager.Instance.monKillCount.Value);
			Assert.Equal(unitKills + 1, unit.KillCount);
		}
	}

	// An attack-power buff of 50% for 60 frames adds half the unit's attack power; the same
	// skill's buff 40 frames later restarts the timer instead of adding another half; at its end
	// the bonus is gone. An attack-range decrease buff of 30% takes 30% off the range (a
	// decrease, as every _D buff type is), until its end.
	[Fact]
	public void ABuffRaisesAttackPowerUntilItsTimerEnds()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			PlayManager pm = Stage(run);
			Attack attack = CharacManager.Instance.characList[0].attack;
			float bonus = attack.BonusAttackPower, power = attack.AttackPower.Value;
			Action give = () => Singleton<BuffCollectManager>.Instance.GiveBuff(attack.character, BuffType.percentAtkPower, 60, new MySecurityFloat(50f), 1);
			give();
			UnityPlayer.Frame();
			int start = pm.TimerFrame;
			Assert.Equal(bonus + power * 0.5f, attack.BonusAttackPower, 2);
			GameRun.Until(() => pm.TimerFrame >= start + 40, 2);
			give();
			GameRun.Until(() => pm.TimerFrame >= start + 70, 2);
			Assert.Equal(bonus + power * 0.5f, attack.BonusAttackPower, 2);
			GameRun.Until(() => attack.BonusAttackPower == bonus, 2);
			Assert.True(pm.TimerFrame >= start + 98, "ended at " + (pm.TimerFrame - start));

			float rangeBonus = attack.BonusAttackRangePercent, range = attack.AttackRange;
			Singleton<BuffCollectManager>.Instance.GiveBuff(attack.character, BuffType.atkRange_D, 60, new MySecurityFloat(30f), 2);
			GameRun.Until(() => attack.BonusAttackRangePercent != rangeBonus, 2);
			Assert.Equal(rangeBonus - 0.3f, attack.BonusAttackRangePercent, 3);
			Assert.Equal(range - attack.OriAttackRange * 0.3f, attack.AttackRange, 3);
			GameRun.Until(() => attack.BonusAttackRangePercent == rangeBonus, 2);
			Assert.Equal(range, attack.AttackRange, 3);
		}
	}

	// Hero 219's burn (FireDotDealObject) sets a fire wall down at its target's feet: every 15
	// steps it hits the monsters walking through it for a quarter of the skill's power (3150), as
	// magic (more or less by the attributes' gap); it goes out after its 3 seconds. Beside it the
	// skill shots of heroes 206 (Debuf_Shoot_R_NoActive: PS206, a ShootObj) and 13 (ShootAttack_R_Active,
	// sent from a worker thread: silverArrow) fly at the monsters; no skill logs an exception. PS206
	// is hero 206's every 12th attack, silverArrow a 15% draw on each of hero 13's, and a hero attacks
	// only while monsters are in range: a wave pops its own for some 10 s of its 40, so for the shots
	// auto skip brings each next wave as soon as the last has popped.
	[Fact]
	public void AHerosBurnHitsTheMonstersWalkingThroughItUntilItGoesOut()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			System.Func<bool> thrown = GameRun.Exceptions();
			PlayManager pm = Stage(run);
			Character hero = pm.PopCharacter(null, 319, CharacManager.Instance.characList[0].myPos, true).GetComponent<Character>();
			foreach (int shooter in new[] { 306, 113 }) pm.PopCharacter(null, shooter, CharacManager.Instance.characList[0].myPos, true);
			System.Collections.Generic.HashSet<Hp> watched = new System.Collections.Generic.HashSet<Hp>();
			bool burned = false;
			GameRun.Until(() =>
			{
				foreach (Character mon in MonsterManager.Instance.monsterList)
					if (watched.Add(mon.hp))
					{
						int gap = mon.hp.AttributeType - hero.AttributeType;
						float tick = 3150f * 0.25f, shift = (int)(tick * 0.2f);
						tick += gap == -1 || gap == 2 ? shift : gap == 1 || gap == -2 ? -shift : 0f;
						mon.hp.additionalHit_Magical += (Hp hp, ref float amount, bool shot) => burned |= amount == tick;
					}
				return burned;
			}, 60);
			DotDealObject wall = (DotDealObject)UnityEngine.Object.FindObjectOfType(typeof(DotDealObject));
			GameRun.Until(() => wall == null || !wall.gameObject.activeSelf, 3.1f); // null: out with the tick seen
			pm.OnAutoSkip(false); // the stop menu's toggle, off: auto skip on
			System.Collections.Generic.HashSet<string> shots = new System.Collections.Generic.HashSet<string>();
			GameRun.Until(() =>
			{
				shots.UnionWith(Resources.FindObjectsOfTypeAll(typeof(ShootObj)).Cast<ShootObj>().Where(s => s.isActive).Select(s => s.name));
				return shots.IsSupersetOf(new[] { "PS206", "silverArrow" });
			}, 60);
			Assert.False(thrown());
		}
	}

	// In low spec mode (the stop menu's toggle: no skill effects shown) the sector skills still hit
	// the monsters in their cone: hero 54's TimerSectorShootAttack_A (physical, 980, on its 3 s
	// cooldown) and hero 100's SectorShootAttack_A (magical, 1045 plus 134% of the hit, on 10% of
	// its attacks, on every one under a skill-fire buff of +900%). Nobody else fights (the opening
	// units are sold) and the two heroes' own hits are cut to nothing (an attack-power decrease of
	// 1000%; the final power stops at 0), so a monster's physical shot is hero 54's skill and its
	// magical shot hero 100's.
	[Fact]
	public void InLowSpecModeTheSectorSkillsStillHitTheMonstersInTheirCone()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			PlayManager pm = Stage(run);
			Vector2 spot = CharacManager.Instance.characList[0].myPos;
			UIEventReceiver ui = GameRun.Live<UIEventReceiver>();
			while (CharacManager.Instance.characList.Count > 0)
			{
				PlayTests.Tap(pm, CharacManager.Instance.characList[0]);
				ui.OnSell(null);
			}
			try
			{
				pm.OnMode(true);
				Assert.True(DefineManager.IsIgnorePlayEffect);
				Character[] heroes = new[] { 154, 200 }.Select(id => pm.PopCharacter(null, id, spot, true).GetComponent<Character>()).ToArray();
				foreach (Character hero in heroes)
				{
					Singleton<BuffCollectManager>.Instance.GiveBuff(hero, BuffType.percentAtkPower_D, 99999999, new MySecurityFloat(1000f), 1);
					Singleton<BuffCollectManager>.Instance.GiveBuff(hero, BuffType.skillFireReduce, 99999999, new MySecurityFloat(900f), 2);
				}
				SectorShootAttack_A sector = heroes[1].GetComponent<SectorShootAttack_A>();
				GameRun.Until(() => heroes.All(h => h.attack.AttackPower.Value + h.attack.OriBonusAttackPower.Value + h.attack.BonusAttackPower < 1f) && sector.FinalPercent.Value > 99f, 2);
				Assert.NotNull(heroes[0].GetComponent<TimerSectorShootAttack_A>());

				System.Collections.Generic.HashSet<Hp> watched = new System.Collections.Generic.HashSet<Hp>();
				bool physical = false, magical = false;
				Func<bool> watch = () =>
				{
					foreach (Character mon in MonsterManager.Instance.monsterList)
						if (watched.Add(mon.hp))
						{
							mon.hp.additionalHit_Pysical += (Hp hp, ref float amount, bool shot) => physical |= shot && amount >= 1f;
							mon.hp.additionalHit_Magical += (Hp hp, ref float amount, bool shot) => magical |= shot && amount >= 1f;
						}
					return true;
				};
				GameRun.Until(() => watch() && physical, 60);
				GameRun.Until(() => watch() && magical, 60);
			}
			finally
			{
				DefineManager.IsIgnorePlayEffect = false;
			}
		}
	}

	// The gambler (start soul 5000, no dark soul): the dark-soul gamble is refused while the dark
	// soul is short of its stake; each soul gamble takes its price and pays between -price*min and
	// price*max, never leaving less than no soul.
	[Fact]
	public void TheGamblesTakeTheirStakeAndPayWithinTheirRange()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			PlayManager pm = LuckShopTests.PlayWith(run, 2);
			Character gambler = pm.gamblerTf.GetComponent<Character>();
			int units = CharacManager.Instance.characList.Count;
			Assert.Equal(0, pm.DarkSoul);
			Press(pm, gambler, 1);
			Assert.False(gambler.IsCanCompose[1]);
			Assert.Equal(units, CharacManager.Instance.characList.Count);

			int price = ComposeChartManager.Instance.composeChart[450][3][2];
			for (int i = 0; i < 6 && pm.Soul >= price; i++)
			{
				int left = pm.Soul - price;
				Press(pm, gambler, 3);
				Assert.NotEqual(left + price, pm.Soul); // (a payout of exactly the stake: 1 in 8400)
				Assert.InRange(pm.Soul, Math.Max(0, left - (int)(price * pm.minSoulGambleVal.Value)), left + (int)(price * pm.maxSoulGambleVal.Value));
			}
		}
	}

	static void Press(PlayManager pm, Character shop, int idx)
	{
		UnityPlayer.Run(0.3f);
		PlayTests.Tap(pm, shop);
		UnityPlayer.Run(0.2f);
		GameRun.Live<UIEventReceiver>().OnCompose(PlayTests.Button(idx));
	}
}
