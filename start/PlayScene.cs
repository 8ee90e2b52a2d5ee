// What the Play scene holds: its managers and their inspector values, and the prefabs it loads
// whose contents the code relies on (the components and named children it looks up).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	void RegisterPlay()
	{
		SceneManager.RegisterScene("Play", () =>
		{
			PlayManager pm = Root<PlayManager>();
			pm.uiEventReceiver = Root<UIEventReceiver>();
			// one buff particle a buff kind BuffManager.GetBuffIdx names (0-18)
			pm.MAX_BUFF_TYPE_COUNT = 19;
			// the kill counters (serialized values, counted from 0)
			pm.monKillCount = new MySecurityInt(0);
			pm.bossKillCount = new MySecurityInt(0);
			Root<SaveAndLoad>();
			// The field of each location in map units (a cell every 4), and the four gateways
			// between the field and the story and inventory zones (PortalType order, zone units).
			pm.mapLimitRect = new Rect[(int)Location.all];
			for (int i = 0; i < pm.mapLimitRect.Length; i++) pm.mapLimitRect[i] = new Rect(-46f, -46f, 92f, 92f);
			// The field's camera is the scene's main camera, at the size the touch code scales its
			// moves to (22.5).
			pm.MainCam = Viewport(Child<Camera>(pm, "MainCam", true));
			pm.MainCam.gameObject.tag = "MainCamera";
			pm.MainCam.orthographicSize = 22.5f;
			// The compose chart's tab buttons (one a grade tab), its back button and one more.
			pm.ComposeChartUIBGCam = Viewport(Child<Camera>(pm, "ComposeChartUIBGCam", true));
			GameObject btns = new GameObject("Btns");
			btns.transform.SetParent(pm.ComposeChartUIBGCam.transform, false);
			// (a tab shows itself selected by its sprite and lifts its label, ComposeChartManager.ChangeTapBtn)
			for (int i = 0; i < 8; i++)
			{
				Transform btn = Child<Transform>(btns.transform, "Btn" + i, true);
				BlankArt(btn.gameObject.AddComponent<UICharacterSprite>(), "Btn");
				Part(btn.gameObject, "label");
			}
			// the one before the last goes back to the unit looked at before (shown while there is one);
			// tutorial: the last one closes the chart (MyUIButton, which the stage tutorials' button hook sees)
			Press<MyUIButton>(btns.transform.GetChild(6).gameObject, "OnBackToPrevCharac", pm.uiEventReceiver);
			Press<MyUIButton>(btns.transform.GetChild(7).gameObject, "OnExitComposeChart", pm.uiEventReceiver);
			pm.portalPoses = new[] { new Vector2(-40f, 0f), new Vector2(30f, 0f), new Vector2(40f, 0f), new Vector2(-30f, 0f) };
			foreach (string shown in new[] { "ShowFiveSecondsDamage", "ShowOneSecondsDamage", "storyzoneArrowSprite" })
			{
				FieldInfo f = typeof(PlayManager).GetField(shown);
				Component part = Part(pm.gameObject, shown, f.FieldType).GetComponent(f.FieldType);
				f.SetValue(pm, part);
				BlankArt(part, shown);
			}
			string[] attributes = { "attribute0", "attribute1", "attribute2" };
			BlankFrames("PlayCharacs", GameManager.Instance.playCharacAtlas.Length, GameManager.Instance.GetCharacAtlasIdx, attributes);
			BlankFrames("PlayMonsters", GameManager.Instance.playMonsterAtlas.Length, GameManager.Instance.GetMonsterAtlasIdx, attributes);
		});

		Resources.RegisterPrefab("Play/UI/Prefabs/UI Camera", g =>
		{
			// at the field camera's scale (the status panel 14.5 below the centre is on screen)
			Viewport(g.AddComponent<Camera>()).orthographicSize = 22.5f;
			PlayUI ui = g.AddComponent<PlayUI>();
			ShownParts(ui, 2);
			Pulse(ui.showWaveInformItem.timerSprite.gameObject.AddComponent<LScaleAnimation>());
			// The speed button (PlayManager.OnX2) keeps the speed id it shows, 1 (x1) at the start.
			ui.x2ButtonSprite.gameObject.AddComponent<ID>().id = 1;
			ui.stopUI = Part(g, "StopUI", typeof(StopUI));
			StopUI stop = ui.stopUI.GetComponent<StopUI>();
			stop.specialRuleSprite = Part(ui.stopUI, "specialRuleSprite", typeof(UICharacterSprite), typeof(BoxCollider2D)).GetComponent<UICharacterSprite>();
			BlankArt(stop.specialRuleSprite, "specialRuleSprite");
			// special stages: the rule sprite's button shows the stage's rules (off in the other stages)
			Press<MyUIButton>(stop.specialRuleSprite.gameObject, "OnShowSpecialInform", PlayManager.Instance.uiEventReceiver);
			Part(Part(g, "Upper"), "FastForwardButton");
			// The arrange button stores the grade-1 units, the compose chart button opens the chart
			// (their MyUIButton, through the stage scripts' click filter); tutorial: the tutorial
			// stages grey both and hide the exit buttons. Both sit at the screen's top right.
			foreach ((string b, string method, float x) in new[] { ("Button_Arrange", "OnArrangeField", 30f), ("Button_ComposeChart", "OnShowComposeChart", 34f) })
			{
				GameObject button = Part(g.transform.FindChild("Upper").gameObject, b, typeof(UICharacterSprite), typeof(BoxCollider2D));
				button.transform.localPosition = new Vector3(x, 21f, 0f);
				BlankArt(button.GetComponent<UICharacterSprite>(), b);
				Press<MyUIButton>(button, method, PlayManager.Instance.uiEventReceiver);
			}
			Part(ui.stopUI, "ExitButtons");
			// the three artifact slots, down the screen's right edge (UI units of 16 pixels)
			GameObject artifacts = Part(g, "Artifacts");
			for (int i = 0; i < 3; i++) Part(artifacts, i.ToString()).transform.localPosition = new Vector3(37f, 4f - 4f * i, 0f);
			// pvp: the PvP layout hides the wave number's slash, shrinks the timer's background and
			// parks the auto-skip control.
			ui.showWaveInformItem.stageLevelSlashTf = Part(ui.showWaveInformItem.gameObject, "stageLevelSlash", typeof(MeshRenderer)).transform;
			BlankArt(Part(ui.showWaveInformItem.gameObject, "timerBg", typeof(MySprite)).GetComponent<MySprite>(), "timerBg");
			Part(g.transform.FindChild("Upper").gameObject, "AutoSkip");
			// The stop menu's volume sliders, music above effects: a press on the bar slides its thumb
			// (a child) and the volume with it, 8 UI units each side of the middle.
			foreach ((string name, bool bgm, float y) in new[] { ("bgmSlider", true, 6f), ("seSlider", false, -6f) })
			{
				MyUISliderBar bar = Part(ui.stopUI, name, typeof(BoxCollider2D), typeof(MyUISliderBar)).GetComponent<MyUISliderBar>();
				bar.transform.localPosition = new Vector3(0f, y, 0f);
				bar.GetComponent<BoxCollider2D>().size = new Vector2(16f, 2f);
				bar.isBGM = bgm;
				bar.length = 8f;
				BlankArt((bar.thumb = Part(bar.gameObject, "thumb", typeof(UICharacterSprite))).GetComponent<UICharacterSprite>(), "thumb");
			}
		});
		// The map (Play/BG/BG_<thema>/MainBG, every stage's) and its zones, a box round each gateway
		// (PlayManager.portalPoses): the story zone and the inventory zone (inventoryZoneObj) on the
		// field, the way back to the field in each; a drag over one shows it for half a second.
		foreach (int thema in Enumerable.Range(0, 4000).Select(PlayManager.GetThema).Distinct())
			Resources.RegisterPrefab("Play/BG/BG_" + thema + "/MainBG", g =>
			{
				foreach ((string tag, PortalType gate, Location at) in new[] { ("StoryZone", PortalType.Main_2_Story, Location.normal),
					("InventoryZone", PortalType.Main_2_Inven, Location.normal), ("NormalZone", PortalType.Story_2_Main, Location.storyZone),
					("NormalZone", PortalType.Inven_2_Main, Location.inventoryZone) })
				{
					GameObject zone = Part(g, tag, typeof(BoxCollider2D), typeof(MeshRenderer), typeof(RendererTimer));
					zone.tag = tag;
					zone.transform.localPosition = PlayManager.Instance.portalPoses[(int)gate] - Vector2.right * PlayManager.intervalBgDis * (int)at;
					zone.GetComponent<BoxCollider2D>().size = new Vector2(8f, 8f);
					zone.GetComponent<MeshRenderer>().enabled = false;
					zone.GetComponent<RendererTimer>().timer = 0.5f;
				}
				g.GetComponent<MainBG>().inventoryZoneObj = g.transform.FindChild("InventoryZone").gameObject;
			});
		RegisterPlayPrefabs();
		RegisterPvpPrefabs();
		// The weapon atlases (Weapons0-14, GameManager.GetWeaponAtlasIdx), loaded once for lobby
		// and play: the weapons' grade backgrounds, which the status panel's weapon frame shows.
		BlankFrames("Weapons", 15, id => -1, new[] { "bg_Weapon1", "bg_Weapon2", "bg_Weapon3", "bg_Weapon4", "bg_Weapon5", "bg_Weapon6", "bg_Weapon7" });

		// The stages' story prefabs (PlayManager loads Play/StageStorys/<stage id>, else StageDialog):
		// a stage with its own script carries it (Stage<id>, stages 11-20 Stage11_20, 22-30
		// Stage22_30); the folder holds nothing else.
		foreach (int id in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 21, 31, 68, 499, 602 })
			Resources.RegisterPrefab("Play/StageStorys/" + id, g => g.AddComponent(typeof(GameManager).Assembly.GetType("Stage" + id)));
		foreach (int id in System.Linq.Enumerable.Range(11, 20))
			if (id != 21) Resources.RegisterPrefab("Play/StageStorys/" + id, g => g.AddComponent(id <= 20 ? typeof(Stage11_20) : typeof(Stage22_30)));
		Resources.RegisterPrefab("Play/StageStorys/StageDialog", g => g.AddComponent<StageDialog>());
		Resources.OnlyRegisteredIn("Play/StageStorys");
		// tutorial stages: the spotlight over the play screen (PlayManager.GetSpotLightImage).
		Resources.RegisterPrefab("Play/UI/Prefabs/SpotLight", g => g.AddComponent<SpotLightImage>());
		// tutorial stages: the suggested recipe (the result and up to six materials, a plus between them).
		Resources.RegisterPrefab("Play/ComposeChart/RecommendComposeChartItem", g =>
		{
			RecommendComposeChartItem item = g.GetComponent<RecommendComposeChartItem>();
			item.composeIcons = Shown<ComposeIcon>(g, "composeIcon", 7);
			foreach (ComposeIcon icon in item.composeIcons) ShownParts(icon.gameObject.AddComponent<BoxCollider2D>().GetComponent<ComposeIcon>(), 0);
			item.plusObjs = System.Array.ConvertAll(Shown<Transform>(g, "plus", 6), t => t.gameObject);
		});
		// tutorial: the auto-move button the tutorial heroes get, with its label.
		Resources.RegisterPrefab("Play/UI/Prefabs/BaseButton", g =>
		{
			g.AddComponent<MyUIButton>();
			Part(g, "label", typeof(MyDynamicStringSprite));
		});
		// The compose chart's row: the result and up to five materials, each tracked on a tap (the
		// result is the icons' last child, UIEventReceiver.OnTrackingCharac), and four pluses.
		Resources.RegisterPrefab("Play/ComposeChart/ComposeChartItem", g =>
		{
			ComposeChartItem item = g.GetComponent<ComposeChartItem>();
			GameObject icons = Part(g, "icons");
			item.composeIcons = new ComposeIcon[6];
			for (int i = item.composeIcons.Length - 1; i >= 0; i--)
			{
				item.composeIcons[i] = Part(icons, "composeIcon" + i, typeof(ComposeIcon)).GetComponent<ComposeIcon>();
				ShownParts(item.composeIcons[i], 0);
				Press<MyUIButton>(item.composeIcons[i].gameObject, "OnTrackingCharac", PlayManager.Instance.uiEventReceiver);
			}
			item.plusObjs = new GameObject[4];
			for (int i = 0; i < item.plusObjs.Length; i++) item.plusObjs[i] = Part(g, "plus" + i);
		});
		// The heroes' skill and buff effects: pooled objects (ObjBase, one set on its unit drawn above
		// it: SortingOrder) that the skills make ahead (D0_SkillBase.PreInitFireObj); the heroes'
		// attack particles are the shots of the units that shoot (Attack.ShootObj).
		Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/*", g => Pooled(g, typeof(SortingOrder)));
		// a boss's black hole (Mon_BlackHoleGenerator), which stuns the heroes around it when shot
		Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/_boss_BlackHole", g => Pooled(g, typeof(SortingOrder), typeof(BlackHole)));
		// those the heroes' straight shots fly (FireStraightFlyObj, TimerFireStraightFlyObj)
		foreach (string shot in new[] { "swordEnergy", "swordEnergy_1", "swordEnergy_Red", "naturalEnergy", "guardEnergy", "baniEnergy", "PS373" })
			Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/" + shot, g => g.AddComponent<StraightFlyObject>());
		// those the heroes' shooting skills fire at their target (ShootAttack_*, TimerShootAttack_*, Debuf_Shoot_*)
		foreach (string shot in new[] { "PS206", "arrowStrike", "poisonBottle", "silverArrow", "PS223_1", "magicBall", "PS123", "PS294Arrow", "PS107" })
			Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/" + shot, g => g.AddComponent<ShootObj>());
		// the burns the skills set down (FireDotDealObject at the target's feet, FireContinueObj and
		// TimerFireContinueObj there or at the caster's attack point): their DotDealObject hits the
		// monsters in its box (half width and height) every 15 steps, the fires a box on the floor
		// round the target's feet, the beams one round the attack point reaching the bodies' middle;
		// the skill takes its burn back when it ends, the fire wall goes back after its 3 seconds
		// (Timer, 180 steps, as its skills' duration)
		foreach ((string burn, Vector2 box, bool bodies, int steps) in new[] { ("bigFireWall", new Vector2(3f, 1.5f), false, 180),
			("PS235", new Vector2(3f, 1.5f), false, 0), ("WaterLazer", new Vector2(8f, 2f), true, 0), ("LightLazer", new Vector2(8f, 2f), true, 0) })
			Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/" + burn, g =>
			{
				if (steps > 0)
				{
					Timer timer = g.AddComponent<Timer>();
					timer.timerFrame = steps;
					timer.isPushToObjectPool = timer.isBaseObj = true;
				}
				DotDealObject dot = (DotDealObject)Pooled(g, typeof(SortingOrder), typeof(DotDealObject))[1];
				dot.size = box;
				dot.isCompareCenterY = bodies;
			});
		// tutorial: the finger hint's image and its two turns, pressing (from 0) and lifting.
		Resources.RegisterPrefab("Tutorial/Prefabs/FingerPoint", g =>
		{
			GameObject image = Part(g, "fingerImage");
			foreach (float z in new[] { 0f, 30f })
			{
				LRotationAnimation turn = image.AddComponent<LRotationAnimation>();
				turn.localEulerAngle = new[] { Vector3.forward * z, Vector3.forward * (30f - z) };
				turn.frame = new[] { 0, 15 };
				turn.easeType = new PosEaseType[2];
				turn.enabled = false;
			}
			SetField(g.GetComponent<FingerPoint>(), "fingerImage", image);
		});
		// a buff's or debuff's mark on the unit it lands on (Buff: its kind, level and timer, and its
		// BuffSprite, five frames of the buff's atlas); the folder's buffCounter is the units' buff count
		Resources.RegisterPrefab("Play/Particles/BufParticles/Prefabs/*", g =>
		{
			BuffSprite mark = g.AddComponent<BuffSprite>();
			mark.count = 5;
			BlankArt(mark, "buff");
			for (int i = 0; i < mark.count; i++) mark.atlas.spriteList.Add(new UISpriteData { name = "buff" + i });
			g.AddComponent<Buff>().AddPreLoadComp("BuffSprite", mark);
		});
		Resources.RegisterPrefab("Play/Particles/BufParticles/Prefabs/buffCounter", g => ShownParts(g.AddComponent<BuffCounter>(), 0));
		// The buff atlases (Buffs0-4, BuffManager.GetBuffAtlasIdx): a blank frame under each frame
		// name of the buffs kept in each (GameManager.s_CharParticleNames).
		BlankFrames("Buffs", 5, BuffManager.GetBuffAtlasIdx, new string[0], GameManager.MAX_CHARACTER_COUNT * 2, id => GameManager.Instance.s_CharParticleNames[id]);
		Resources.RegisterPrefab("Play/Particles/CharacParticles/Prefabs/*", g => g.AddComponent<ShootObj>());
	}

	// The units' and monsters' prefabs and the pooled effects: objects the pools keep (ObjBase),
	// with the components the code looks up on them.
	static void RegisterPlayPrefabs()
	{
		Resources.RegisterPrefab("Characs/Prefabs/charac", g => Unit(g, Character.CharacType.Hero, typeof(Run), typeof(Attack), typeof(EnemyDetector)));
		Resources.RegisterPrefab("Play/Monsters/Prefabs/mon", g => Unit(g, Character.CharacType.Monster, typeof(Hp), typeof(MonsterRun), typeof(GiveGoldWhenDie)));
		// a boss, and the abyss's nucleus (a boss its stage manager keeps in the pool)
		foreach (string boss in new[] { "Play/Monsters/Prefabs/monBoss", "Abyss/Prefabs/mon_Nucleus" })
			Resources.RegisterPrefab(boss, g => Unit(g, Character.CharacType.Monster | Character.CharacType.Boss, typeof(Hp), typeof(MonsterRun), typeof(Boss)));
		// abyss: the key that summons the nucleus, a button on its popup (UIEventReceiver.OnClickAbyss
		// hides the button's grandparent, the key)
		Resources.RegisterPrefab("Abyss/Prefabs/Key", g => Press<MyUIButton>(Part(Part(g, "popup"), "summonButton", typeof(BoxCollider2D)), "OnClickAbyss", PlayManager.Instance.uiEventReceiver));
		Resources.RegisterPrefab("Characs/Prefabs/characForInform", g => Unit(g, Character.CharacType.Hero | Character.CharacType.ComposeChart, typeof(Run), typeof(Attack), typeof(EnemyDetector)));
		Resources.RegisterPrefab("Play/UI/Prefabs/StatusUI", g =>
		{
			ShowStatus status = g.AddComponent<ShowStatus>();
			status.monsterUIObj = Part(g, "MonsterUI", typeof(MonsterUI));
			status.characUIObj = Part(g, "CharacterUI", typeof(CharacterUI));
			ShownParts(status.monsterUIObj.GetComponent<MonsterUI>(), 1);
			CharacterUI characUI = status.characUIObj.GetComponent<CharacterUI>();
			characUI.bonusValueTf = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				characUI.bonusValueTf[i] = Part(status.characUIObj, "bonusValue" + i, typeof(NumberSprite)).transform;
				BlankArt(characUI.bonusValueTf[i].GetComponent<NumberSprite>(), "bonusValue");
			}
			characUI.statsValue = Shown<NumberSprite>(status.characUIObj, "statsValue", 4);
			characUI.plusMinusLabel = Shown<StringSprite>(status.characUIObj, "plusMinusLabel", 3);
			characUI.leftBracket = Array.ConvertAll(Shown<StringSprite>(status.characUIObj, "leftBracket", 3), b => b.transform);
			characUI.rightBracket = Array.ConvertAll(Shown<StringSprite>(status.characUIObj, "rightBracket", 3), b => b.transform);
			characUI.levelBonus = Array.ConvertAll(Shown<Transform>(status.characUIObj, "levelBonus", 3), b => b.gameObject);
			characUI.skillButtons = Shown<UICharacterSprite>(status.characUIObj, "skillButton", 4);
			foreach (UICharacterSprite b in characUI.skillButtons)
				Shown<RadialGageSprite>(b.gameObject, "cooltimeGage", 1);
			// The unit's group, move and sell buttons, where the second tutorial stage's hints point
			// (Stage2: UI units of a 1080-high screen from its centre), pressed by a touch there.
			characUI.groupBtn = PlayButton<MyUIButton>(status.characUIObj, "GroupButton", "OnJoinGroup", -820f, -445f);
			characUI.moveButton = PlayButton<MyUIButtonDown>(status.characUIObj, "moveButton", "OnMove", -600f, -485f);
			characUI.sellButton = PlayButton<MyUIButton>(status.characUIObj, "sellButton", "OnSell", -385f, -445f);
			ShownParts(characUI, 1);
			// a press on a compose material that doesn't compose lists that unit's materials (ShowMatsItem)
			characUI.showMatsItem.composeMats = Shown<ComposeMat>(characUI.showMatsItem.gameObject, "composeMat", 6);
			foreach (ComposeMat mat in characUI.showMatsItem.composeMats) ShownParts(mat, 0);
			// the weapon frame shows a grade's background from the weapon atlas
			characUI.weaponBg.spriteName = "bg_Weapon1";
			// Shown one at a time, for the focused unit or monster (the unit's, where the tutorial
			// puts its auto-move button, active).
			status.monsterUIObj.SetActive(false);
			ShownParts(status, 1);
		});
		// The event monsters, each with what pays for it, known by its name (the quest's with the
		// quest's ID): the story's stone pays the story's reward when it dies, the quest's crystal
		// soul when hit (its coins spread up to 5 round it), the quest's creeps, each standing on its
		// spot (a path of one point), 10 soul when they die.
		Resources.RegisterPrefab("Play/Event/Prefabs/mon_Stone", g => EventMonster(g, typeof(GiveStoryRewardsWhenDie)));
		Resources.RegisterPrefab("Play/Event/Prefabs/mon_E_Crystal", g =>
		{
			Quest_GiveGoldWhenHit hit = (Quest_GiveGoldWhenHit)EventMonster(g, typeof(Quest_GiveGoldWhenHit), typeof(ID))[0];
			hit.minX = hit.minY = -5;
			hit.maxX = hit.maxY = 5;
		});
		Resources.RegisterPrefab("Play/Event/Prefabs/mon_E_Crip0", g =>
		{
			((Quest_GiveGoldWhenDie)EventMonster(g, typeof(Quest_GiveGoldWhenDie), typeof(ID))[0]).amount = 10;
			g.GetComponent<MonsterRun>().localPos = new Vector2[1];
		});
		// a hero's decoy (MakeBombMonClone: a struck monster's copy, held by the hook's rope, the
		// hook's segments shown one at a time)
		Resources.RegisterPrefab("Play/Event/Prefabs/mon_Bomb", g => Unit(g, Character.CharacType.Monster | Character.CharacType.Event, typeof(Hp), typeof(MonsterRun)));
		Resources.RegisterPrefab("Play/Particles/SkillParticles/Prefabs/Hook", g => Shown<SlicedSprite>(g, "rope", 4));
		Resources.RegisterPrefab("Play/UI/Prefabs/ShowGoal", g =>
		{
			g.GetComponent<ShowGoal>().moveArrow = Part(g, "moveArrow", typeof(SlicedSprite));
			BlankArt(g.GetComponent<ShowGoal>().moveArrow.GetComponent<SlicedSprite>(), "moveArrow");
			// the goal mark's animation: one blank frame
			ParticleSprite mark = Part(g, "goalMark", typeof(ParticleSprite)).GetComponent<ParticleSprite>();
			BlankArt(mark, "goalMark0");
			mark.spriteName = "goalMark";
			mark.motionCount = 1;
			mark.spriteOrientation = SpriteObjBase.SpriteOrientation.MiddleCenter;
		});
		foreach (string display in new[] { "DisplayQuestItem", "DisplayNoticeItem", "DisplaySkillMonItem", "DisplayPvpSummonItem" })
			Resources.RegisterPrefab("Play/UI/Prefabs/" + display, g => ShownParts(g.GetComponent<DisplayBase>(), 1));
		// an equipped weapon's row in the weapon inform window: its name, bonuses and icon over its
		// grade's background, both drawn from the weapon atlases
		Resources.RegisterPrefab("Play/UI/Prefabs/weaponInformItem", g =>
		{
			WeaponInformItem item = g.AddComponent<WeaponInformItem>();
			ShownParts(item, 0);
			item.weaponIcon.isIcon = item.bgIcon.isIcon = true;
			item.bgIcon.atlas = Resources.Load<GameObject>("Weapons0").GetComponent<UIAtlas>();
			item.bgIcon.spriteName = "bg_Weapon1";
		});
		// a quest's clear or fail stamp
		Resources.RegisterPrefab("Play/UI/Prefabs/QuestResult", g => BlankArt(Pooled(g, typeof(UICharacterSprite))[0], "Fail"));
		// the shops (gambler, upgraders) are touched as units are: their status panel offers their buys
		Resources.RegisterPrefab("Characs/Prefabs/upgradeShop", g => { Unit(g, Character.CharacType.None); g.tag = "Player"; });
		Resources.RegisterPrefab("Play/UI/Prefabs/shadow", g => BlankArt(g.AddComponent<UICharacterSprite>(), "shadow"));
		Resources.RegisterPrefab("Play/UI/Prefabs/hpGage", g => BlankArt(g.AddComponent<HpGageSprite>(), "hpGage"));
		// The unit sprites come with a character's name set.
		foreach (string path in new[] { "Characs/Prefabs/characSprite", "Play/Monsters/Prefabs/monSprite" })
			Resources.RegisterPrefab(path, g =>
			{
				CharacterSprite sprite = g.AddComponent<CharacterSprite>();
				sprite.characName = "c000";
				BlankArt(sprite, g.name);
			});
		Resources.RegisterPrefab("Play/UI/Prefabs/normalMyStringSprite", g => BlankArt(g.AddComponent<MyDynamicStringSprite>(), "normalMyStringSprite"));
		Resources.RegisterPrefab("Play/UI/Prefabs/ShowRange", g => g.AddComponent<MeshRenderer>());
		Resources.RegisterPrefab("Play/UI/Prefabs/ShowPeak", g =>
		{
			ShowPeak peak = g.GetComponent<ShowPeak>();
			peak.scaleAni = Part(g, "scaleAni", typeof(LScaleAnimation), typeof(MeshRenderer)).GetComponent<LScaleAnimation>();
			peak.scaleAni.localScale = new Vector3[3];
			peak.scaleAni.frame = new[] { 0, 30, 60 };
			peak.scaleAni.easeType = new PosEaseType[3];
			peak.arrowTf = Part(g, "arrow").transform;
			Part(peak.arrowTf.gameObject, "arrowSprite", typeof(MeshRenderer));
		});
		Resources.RegisterPrefab("Play/UI/Prefabs/ViewGroupButton", g =>
		{
			g.AddComponent<ID>();
			BlankArt(Part(g, "pressed", typeof(UICharacterSprite)).GetComponent<UICharacterSprite>(), "Button_Group_P");
			BlankArt(g.AddComponent<UICharacterSprite>(), "Button_Group");
			// the group's selected unit's icon, drawn on the button
			BlankArt(g.AddComponent<GroupCharacIcon>().characIcon = Part(g, "characIcon", typeof(UICharacterSprite)).GetComponent<UICharacterSprite>(), "characIcon");
		});
		Resources.RegisterPrefab("Play/Monsters/Prefabs/monPortal", g => g.AddComponent<ChildScaleDown>());
		foreach (string path in new[] { "Play/Particles/genEffect", "Play/Particles/teleportEffect", "Play/Particles/DieParticles/Prefabs/dieParticle",
			"Play/Particles/DieParticles/Prefabs/dieParticle_Boss" })
			Resources.RegisterPrefab(path, g => g.AddComponent<ObjBase>());
		foreach (string path in new[] { "Play/Particles/DieParticles/Prefabs/coin", "Play/Particles/DieParticles/Prefabs/jewel" })
			Resources.RegisterPrefab(path, g =>
			{
				CoinAnimation coin = g.AddComponent<CoinAnimation>();
				coin.AddPreLoadComp("CoinAnimation", coin);
				ShownParts(coin, 0);
			});
		Resources.RegisterPrefab("Play/UI/Prefabs/composeButtonBundle", g =>
		{
			g.AddComponent<ID>();
			g.AddComponent<MyUIButtonScale>();
			ShowComposeText text = g.AddComponent<ShowComposeText>();
			// the result and up to five materials, with a plus between them
			text.composeMats = new ComposeMat[6];
			for (int i = 0; i < text.composeMats.Length; i++)
			{
				ShownParts(text.composeMats[i] = Part(g, "composeMat" + i, typeof(ComposeMat)).GetComponent<ComposeMat>(), 1);
				// a press composes (ComposeMat.OnPress), through PlayManager's button hook
				Press<MyUIButtonDown>(text.composeMats[i].gameObject, "OnPress", text.composeMats[i]);
			}
			text.plus = new GameObject[5];
			for (int i = 0; i < text.plus.Length; i++) text.plus[i] = Part(g, "plus" + i);
			ShownParts(text, 1);
			// two lights running round the result's outline
			text.showCanCompose.childsLightAnis = Shown<LPositionAnimation>(text.showCanCompose.gameObject, "light", 2);
			foreach (LPositionAnimation light in text.showCanCompose.childsLightAnis)
			{
				light.localPos = new Vector3[5];
				light.frame = new[] { 0, 15, 30, 45, 60 };
				light.easeType = new PosEaseType[5];
			}
		});
		Resources.RegisterPrefab("Play/UI/Prefabs/criticalNumber", g => BlankArt(Pooled(g, typeof(NumberSprite))[0], "criticalNumber"));
		Resources.RegisterPrefab("Play/UI/Prefabs/damageNumber", g => ShownParts((DamageNumberAnimation)Pooled(g, typeof(DamageNumberAnimation))[0], 0));
		Resources.RegisterPrefab("Play/Effects/LevelUp/Prefabs/ShowLevelUp", g => Pooled(g, typeof(SortingOrder)));
		// luck and secret shop: the bought card's popup and the owned cards' icons; the secret
		// shop's inventory window, equip window, owned items and the crafting notice's icon.
		foreach (string shop in new[] { "LuckShop/ShowLuckCardItem", "LuckShop/LuckShopItem", "SecretShop/SecretInventoryWindow", "SecretShop/SecretItemEquipWindow", "SecretShop/SecretItem" })
			Resources.RegisterPrefab("Play/" + shop, g => ShownParts(g.GetComponent<MonoBehaviour>(), 1));
		Resources.RegisterPrefab("Play/SecretShop/ShowMakeSecretItemIcon", g => BlankArt(g.AddComponent<UICharacterSprite>(), "icon"));
		// luck and secret shop: end
		// special stages: the rules' window (its text and up to four banned units' icons), and a
		// tile of the tile rule, with its tile buffs' pictures (470-499, SpecialStageManager.GetTileID)
		Resources.RegisterPrefab("Play/UI/Prefabs/ShowSpecialInform", g =>
		{
			ShowSpecialInformItem item = g.AddComponent<ShowSpecialInformItem>();
			item.banCharacIcons = Shown<UICharacterSprite>(g, "banCharacIcon", 4);
			ShownParts(item, 0);
		});
		Resources.RegisterPrefab("Play/BG/BG_Etcs/Prefabs/specialTile", g =>
		{
			DynamicPathSprite tile = g.AddComponent<DynamicPathSprite>();
			BlankArt(tile, "470");
			for (int id = 471; id < 500; id++) tile.atlas.spriteList.Add(new UISpriteData { name = id.ToString() });
		});
	}

	// pvp: a match's prefabs: the other side's units, monsters and event monsters (of type Pvp), its
	// summon effect, the wave panel with both players' names and top units (empty icons), the start
	// panel with both players' rank and tier badges (numbers 0 to 13), the waiting notice with its
	// countdown.
	static void RegisterPvpPrefabs()
	{
		Resources.RegisterPrefab("Characs/Prefabs/charac_Pvp", g => Unit(g, Character.CharacType.Hero | Character.CharacType.Pvp, typeof(Run), typeof(Attack), typeof(EnemyDetector)));
		Resources.RegisterPrefab("Play/Monsters/Prefabs/mon_Pvp", g => Unit(g, Character.CharacType.Monster | Character.CharacType.Pvp, typeof(Hp), typeof(MonsterRun), typeof(PvpMonsterRun)));
		Resources.RegisterPrefab("Play/Monsters/Prefabs/monBoss_Pvp", g => Unit(g, Character.CharacType.Monster | Character.CharacType.Boss | Character.CharacType.Pvp, typeof(Hp), typeof(MonsterRun), typeof(PvpMonsterRun), typeof(Boss)));
		foreach (string ev in new[] { "mon_Stone_Pvp", "mon_E_Crystal_Pvp", "mon_E_Crip0_Pvp" })
			Resources.RegisterPrefab("Play/Event/Prefabs/" + ev, g => Unit(g, Character.CharacType.Monster | Character.CharacType.Event | Character.CharacType.Pvp, typeof(Hp), typeof(MonsterRun)));
		Resources.RegisterPrefab("Play/Particles/genEffect_Pvp", g => g.AddComponent<ObjBase>());
		Resources.RegisterPrefab("Play/Pvp/PvpShowWaveInformItem", g =>
		{
			PvpShowWaveInformItem item = g.GetComponent<PvpShowWaveInformItem>();
			ShownParts(item, 0);
			item.myCharacIcons = new UICharacterSprite[3];
			item.enemyCharacIcons = new UICharacterSprite[3];
			for (int i = 0; i < 3; i++)
			{
				item.myCharacIcons[i] = PvpIcon(g, "myCharacIcon" + i);
				item.enemyCharacIcons[i] = PvpIcon(g, "enemyCharacIcon" + i);
			}
		});
		Resources.RegisterPrefab("CharacIcons4", g =>
		{
			UIAtlas icons = g.AddComponent<UIAtlas>();
			icons.spriteList.Add(new UISpriteData { name = "none" });
			icons.spriteMaterial = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) };
		});
		Resources.RegisterPrefab("Play/Pvp/PvpStartItem", g =>
		{
			PvpStartItem item = g.GetComponent<PvpStartItem>();
			ShownParts(item, 1);
			foreach (PvpUserInformItem user in new[] { item.myInformItem, item.userInformItem })
				for (int i = 0; i <= 13; i++)
				{
					user.rankSprite.atlas.spriteList.Add(new UISpriteData { name = "level" + i });
					user.tierSprite.atlas.spriteList.Add(new UISpriteData { name = "tier" + i });
				}
		});
		Resources.RegisterPrefab("Play/Pvp/WaitUI", g => ShownParts(g.GetComponent<WaitUI>(), 0));
	}

	static UICharacterSprite PvpIcon(GameObject parent, string name)
	{
		UICharacterSprite icon = Part(parent, name, typeof(UICharacterSprite)).GetComponent<UICharacterSprite>();
		icon.isIcon = true;
		BlankArt(icon, "none");
		return icon;
	}
	// pvp: end

	// Missing art: a character or monster atlas (bundles PlayCharacsN, PlayMonstersN) holds a blank
	// frame under every animation frame name of the ids kept in it (or the frames given), and the
	// other names given (the status panel's attribute icons).
	static void BlankFrames(string bundle, int count, Func<int, int> atlasIdx, string[] others, int ids = GameManager.MAX_CHARACTER_COUNT, Func<int, string[]> frames = null)
	{
		for (int k = 0; k < count; k++)
		{
			int idx = k;
			Resources.RegisterPrefab(bundle + idx, g =>
			{
				UIAtlas atlas = g.AddComponent<UIAtlas>();
				atlas.spriteMaterial = new Material((Shader)null) { mainTexture = new Texture2D(16, 16) };
				for (int id = 0; id < ids; id++)
					if (atlasIdx(id) == idx)
						foreach (string name in frames != null ? frames(id) : GameManager.Instance.s_CharAniNames.SelectMany(motion => motion[id]))
							atlas.spriteList.Add(new UISpriteData { name = name, width = 16, height = 16 });
				foreach (string name in others)
					atlas.spriteList.Add(new UISpriteData { name = name, width = 16, height = 16 });
			});
		}
	}

	// A scale animation that swells once.
	static void Pulse(LScaleAnimation ani)
	{
		ani.localScale = new[] { Vector3.one, Vector3.one * 1.2f, Vector3.one };
		ani.frame = new[] { 0, 5, 10 };
		ani.easeType = new PosEaseType[3];
	}

	// A unit: its Character of that type, the parts its type needs and the tag a touch tells it by.
	static void Unit(GameObject g, Character.CharacType type, params Type[] parts)
	{
		Character c = g.AddComponent<Character>();
		c.AddCharacType(type);
		if ((type & Character.CharacType.Hero) != 0) g.tag = "Player";
		else if ((type & Character.CharacType.Monster) != 0) g.tag = (type & Character.CharacType.Event) != 0 ? "EventMonster" : "Monster";
		foreach (Type t in parts) g.AddComponent(t);
		if ((type & Character.CharacType.Monster) == 0) return;
		// a monster swells to its size as it comes out (Character enables it then)
		GenPositionAnimation swell = g.AddComponent<GenPositionAnimation>();
		swell.frame = new[] { 0, 10 };
		swell.localScale = new[] { Vector3.one * 0.5f, Vector3.one };
		swell.xEaseType = swell.yEaseType = new PosEaseType[2];
	}

	// An event monster, with these scripts known by their class names.
	static Component[] EventMonster(GameObject g, params Type[] pays)
	{
		Unit(g, Character.CharacType.Monster | Character.CharacType.Event, typeof(Hp), typeof(MonsterRun), typeof(GiveGoldWhenDie));
		return Pooled(g, pays);
	}

	// A pooled object: ObjBase (its own, if it is one) with these components known by their class names.
	static Component[] Pooled(GameObject g, params Type[] comps)
	{
		ObjBase ob = g.GetComponent<ObjBase>() ?? g.AddComponent<ObjBase>();
		foreach (Type t in comps)
			ob.AddPreLoadComp(t.Name, g.AddComponent(t));
		return ob.preLoadComps;
	}

	// Gives the null inspector references of c to script components active children carrying
	// them, depth levels down: the sprites and items a UI prefab shows.
	static void ShownParts(Component c, int depth)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type ft = f.FieldType;
				if (!typeof(MonoBehaviour).IsAssignableFrom(ft) || ft.IsAbstract || f.GetValue(c) != null
					|| f.IsDefined(typeof(HideInInspector), true) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					continue;
				Component part = Part(c.gameObject, f.Name, ft).GetComponent(ft);
				f.SetValue(c, part);
				BlankArt(part, f.Name);
				if (depth > 0) ShownParts(part, depth - 1);
			}
	}

	// Missing art: a sprite (any script drawing from an atlas, with its mesh renderer) gets a blank
	// atlas holding one blank sprite of that name, and a blank texture; digits are laid out from
	// the middle.
	static void BlankArt(Component sprite, string name)
	{
		FieldInfo atlasField = sprite.GetType().GetField("atlas");
		if (atlasField == null || atlasField.FieldType != typeof(UIAtlas)) return;
		if (sprite.GetComponent<MeshRenderer>() == null) sprite.gameObject.AddComponent<MeshRenderer>();
		if (sprite.GetComponent<MeshFilter>() == null) sprite.gameObject.AddComponent<MeshFilter>();
		UIAtlas atlas = sprite.gameObject.AddComponent<UIAtlas>();
		atlas.spriteList.Add(new UISpriteData { name = name });
		atlas.spriteMaterial = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) };
		atlasField.SetValue(sprite, atlas);
		sprite.GetType().GetField("spriteName").SetValue(sprite, name);
		sprite.GetType().GetField("spriteMaterial").SetValue(sprite, atlas.spriteMaterial);
		if (sprite is SpriteBase sb) sb.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
	}

	// count shown parts under parent carrying T (sprites get blank art).
	static T[] Shown<T>(GameObject parent, string name, int count) where T : Component
	{
		T[] parts = new T[count];
		for (int i = 0; i < count; i++)
		{
			parts[i] = Part(parent, name + i, typeof(T)).GetComponent<T>();
			BlankArt(parts[i], name);
		}
		return parts;
	}

	// A play button: g's press T (MyUIButton on a tap's release, MyUIButtonDown on its press) calls
	// the method on comp, through PlayManager's button hook first (PlayManager.buttonClickAction).
	static void Press<T>(GameObject g, string method, Component comp) where T : Component
	{
		T press = g.AddComponent<T>();
		typeof(T).GetField("comp").SetValue(press, comp);
		typeof(T).GetField("methodName").SetValue(press, method);
	}

	// A play button of the status panel (which the play UI's camera shows 14.5 below its centre,
	// 24 UI units a unit), calling the method on the play's receiver.
	static GameObject PlayButton<T>(GameObject parent, string name, string method, float uiX, float uiY) where T : Component
	{
		GameObject g = Part(parent, name, typeof(BoxCollider2D));
		g.transform.localPosition = new Vector3(uiX / 24f, uiY / 24f + 14.5f, 0f);
		g.GetComponent<BoxCollider2D>().size = new Vector2(5f, 3f);
		Press<T>(g, method, UIEventReceiver.Instance);
		return g;
	}

	// A child of a prefab being registered, carrying the given components.
	static GameObject Part(GameObject parent, string name, params Type[] components)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		foreach (Type t in components) g.AddComponent(t);
		return g;
	}
}
