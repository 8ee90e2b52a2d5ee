// The artifacts' data prefabs (Artifacts/InGame/Prefabs/<itemId>): the skill each artifact id
// carries (the game reads one ArtifactSkillBase a prefab), which the inform window describes and
// the play screen's artifact slot fires, pressed and released there
// (UIEventReceiver.OnArtifactSkillDown/Up).
using System;
using UnityEngine;

public partial class GameStart
{
	// One line an id the server stand-in offers (five a grade, and the ability's legend artifact
	// 690): its skill, a drag's range (on the monsters or the units) and its own values. Each is
	// ready 5 s after its last use and costs 10 mana.
	static void RegisterArtifacts()
	{
		Drag<AF_ActiveSmallExplosion>(0, 6f, true, a => { a.int_firePercent = 100; a.power = 300; a.bonusPower = 60; });
		Click<AF_ActiveTradeGoldToJewel>(1, a => { a.baseAmount = 10; a.bonusAmount = 2; });
		Click<AF_ActiveDeleteMons>(2, a => { a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		Click<AF_ActiveTradeJewelToGold>(3, a => { a.baseAmount = 100; a.bonusAmount = 20; });
		Drag<AF_ActiveRangeIce>(4, 6f, true, a => { a.int_baseAmount = 50; a.int_bonusAmount = 5; });
		Drag<AF_ActiveAtkPowerBuff>(100, 8f, false, a => { a.int_basePercent = 50; a.int_bonusPercent = 10; a.buffId = 198; a.timerFrame = 600; });
		Drag<AF_ActiveAtkRateBuff>(101, 8f, false, a => { a.int_basePercent = 50; a.int_bonusPercent = 10; a.timerFrame = 600; });
		Drag<AF_ActiveIronRain>(102, 6f, true, a => { a.power = 500; a.bonusPower = 100; });
		Drag<AF_ActiveRangeStun>(103, 6f, true, a => { a.int_baseFrame = 180; a.int_bonusFrame = 30; a.gameObject.AddComponent<ShakeCurCam>(); });
		Drag<AF_ActivePoison>(104, 6f, true, a => { a.basePercent = 0.5f; a.bonusPercent = 0.05f; });
		Drag<AF_ActivePhysicalFixPowerUp>(200, 8f, false, a => { a.int_basePercent = 100; a.int_bonusPercent = 20; a.buffId = 197; });
		Drag<AF_DeleteSingle>(201, 5f, true, a => { });
		Drag<AF_DoubleClone>(202, 8f, false, a => { a.int_basePercent = 50; a.int_bonusPercent = 10; });
		Drag<AF_ActiveDeleteSkill>(203, 8f, true, a => { a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		Click<AF_ActiveGrade1GenPercentUp>(204, a => { a.classType = new[] { 0 }; a.int_baseUpPercent = 50; a.int_bonusUpPercent = 10; });
		Click<AF_ActivePhysicalPowerUp>(300, a => { a.int_upPercent = 50; a.baseTimerFrame = 600; a.bonusTimerFrame = 60; });
		Click<AF_ActiveMagicalPowerUp>(301, a => { a.int_upPercent = 50; a.baseTimerFrame = 600; a.bonusTimerFrame = 60; });
		Click<AF_ActiveChangeMonsAttribute>(302, a => { });
		Click<AF_ActiveGenDoppleganger>(303, a => { a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		Click<AF_GenQuest>(304, a => { });
		Click<AF_ActiveGenGrade3>(400, a => { a.grade = 3; a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		// (the attribute changer's easter egg names 401: a fire rain fired within 5 s after it lasts longer)
		Drag<AF_ActiveFireRain>(401, 8f, true, a => { a.power = 10; a.bonusPower = 2; a.wavePercent = 1f; });
		Click<AF_DamageUpAll>(402, a => { a.int_upPercent = 50; a.baseTimerFrame = 600; a.bonusTimerFrame = 60; });
		Click<AF_ActiveGenAbyssDoppel>(403, a => { a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		Click<AF_ActiveGenAbyssDopple>(404, a => { a.basePercent = 0.5f; a.bonusPercent = 0.1f; });
		Click<AF_ActiveAllKillWithDopple>(690, a => { });
		// The slot's mana cost and grade frame, the easter eggs' sticker; the fire rain's drops fall
		// for the time its skill sets.
		Resources.RegisterPrefab("Artifacts/InGame/Prefabs/ShowNeedMana", g => BlankArt(g.AddComponent<NumberSprite>(), "ShowNeedMana"));
		Resources.RegisterPrefab("Artifacts/InGame/Prefabs/bg", g => BlankArt(g.AddComponent<UICharacterSprite>(), "bg"));
		Resources.RegisterPrefab("Artifacts/InGame/Prefabs/EasterEggSticker", g => ShownParts(g.GetComponent<EasterEggSticker>(), 0));
		Resources.RegisterPrefab("Play/Particles/ArtifactSkillParticles/Prefabs/fireRain", g =>
		{
			g.AddComponent<Timer>();
			GenerateRandom drops = g.AddComponent<GenerateRandom>();
			drops.particle = new[] { Part(g, "drop") };
			drops.particleMaxCount = 1;
		});
	}

	static void Click<T>(int id, Action<T> own) where T : ArtifactSkillBase
	{
		Artifact(id, ArtifactSkillBase.ArtifactType.click, 0f, false, own);
	}

	static void Drag<T>(int id, float range, bool onMonsters, Action<T> own) where T : ArtifactSkillBase
	{
		Artifact(id, ArtifactSkillBase.ArtifactType.drag, range, onMonsters, own);
	}

	// An artifact: its skill with the base's values and its own, on a slot button (a press and a
	// release call the play's receiver) with its cooldown gauge.
	static void Artifact<T>(int id, ArtifactSkillBase.ArtifactType type, float range, bool onMonsters, Action<T> own) where T : ArtifactSkillBase
	{
		Resources.RegisterPrefab("Artifacts/InGame/Prefabs/" + id, g =>
		{
			T a = g.AddComponent<T>();
			a.myId = id;
			a.artifactType = type;
			a.range = range;
			a.isEffectToMonster_OnlyDrag = onMonsters;
			a.cooltimeFrame = 300;
			a.needManaAmount = 10;
			own(a);
			g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			g.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
			g.AddComponent<MyUIButtonDown>().methodName = "OnArtifactSkillDown";
			g.AddComponent<MyUIButtonUp>().methodName = "OnArtifactSkillUp";
			a.gage = Shown<RadialGageSprite>(g, "gage", 1)[0];
		});
	}
}
