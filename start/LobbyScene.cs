// What the Lobby scene holds: its managers and their inspector values, and the lobby prefabs'
// contents that the scripts rely on.
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	// A banner: a sprite whose material takes the banner picture, with its render queue.
	static MySprite Banner(GameObject g)
	{
		MySprite banner = Child<MySprite>(g.transform, "bannerSprite", true);
		BlankArt(banner, "banner");
		banner.gameObject.AddComponent<SetRenderQueue>();
		return banner;
	}

	void RegisterLobby()
	{
		// Every reward icon is a copy of the rewardItem prefab.
		UnityPlayer.PlaceholderContent(typeof(RewardItem), RewardItemContent);
		// A popup's exit button, shown with it, closes the popup (its parent) through the scene's
		// event receiver; that of the level-up, rank-up, opened-stage and event banner windows (a
		// collider over it) calls the window's own close, which shows the next queued popup.
		UnityPlayer.PlaceholderContent(typeof(UIEventTrigger), g =>
		{
			SystemBackBase w = g.name == "exitButton" ? g.transform.parent.GetComponent<SystemBackBase>() : null;
			if (lobbyReceiver != null && w != null)
			{
				g.SetActive(true);
				string close = w is UserTierUpWindow ? "OnShutDownTierUpWindow" : w is UserRankUpWindow ? "OnShutDownRankUpWindow"
					: w is OpenedStageWindow ? "OnShutDownWindow" : w is ImgNoticeWindow ? "ShutDown" : null;
				if (close == null) Wire(g.GetComponent<UIEventTrigger>().onClick, lobbyReceiver, "OnCloseParentObj", new EventDelegate.Parameter(g));
				else { g.AddComponent<BoxCollider>(); Wire(g.GetComponent<UIEventTrigger>().onClick, w, close); }
			}
		});
		// Scene objects that carry a second script beside the one a field names.
		UnityPlayer.PlaceholderContent(typeof(ChapterRewardItem), g => g.AddComponent<LScaleAnimation>());
		// The stage window: hearts needed (normal, temple, fast defence hearts and tickets), each
		// label in its own box; the challenge button takes touches.
		UnityPlayer.PlaceholderContent(typeof(StageItem), g =>
		{
			StageItem si = g.GetComponent<StageItem>();
			si.needHeartsLabel = new UILabel[4];
			for (int i = 0; i < 4; i++) si.needHeartsLabel[i] = Child<UILabel>(Child<Transform>(si, "needHearts" + i, true), "label", true);
		});
		// Its life and difficulty slots (in its scroll view); a resource boost's icon on the main window.
		Resources.RegisterPrefab("Lobby/Prefabs/StageInform/difficultyItem", g => { g.AddComponent<DifficultyItem>(); g.AddComponent<UIDragScrollView>(); });
		PrefabWith<BoostItem>("Lobby/Prefabs/Boost/boostItem");
		// The banners of the event popup and the special dungeons (the descend stage window's below).
		UnityPlayer.PlaceholderContent(typeof(ImgNoticeWindow), g => g.GetComponent<ImgNoticeWindow>().bannerSprite = Banner(g));
		UnityPlayer.PlaceholderContent(typeof(DescendBannerItem), g => g.GetComponent<DescendBannerItem>().bannerSprite = Banner(g));
		// The attendance window's seven days, a reward icon each.
		UnityPlayer.PlaceholderContent(typeof(CheckAttendanceWindow), g =>
		{
			for (int i = 0; i < 7; i++) g.GetComponent<CheckAttendanceWindow>().shownItemList.Add(NewRewardItem(g));
		});
		// The everyday quest window's list: rows from the list item prefab on its grid, each with
		// its reward under rewardParentTf.
		Resources.RegisterPrefab("Lobby/Prefabs/EverydayQuest/EverydayQuestListItem", g => g.GetComponent<EverydayQuestListItem>().rewardParentTf = Child<Transform>(g.transform, "rewardParentTf", true));
		UnityPlayer.PlaceholderContent(typeof(EverydayQuestWindow), g =>
		{
			EverydayQuestWindow w = g.GetComponent<EverydayQuestWindow>();
			w.listItemPref = Resources.Load<GameObject>("Lobby/Prefabs/EverydayQuest/EverydayQuestListItem");
			w.questGrid = Child<UIGrid>(g.transform, "questGrid", true);
			// the count of rewards to receive on its badge
			w.canReceiveCountLabel = LabelOn(w, "showCanReceiveObj", "canReceiveCountLabel", false, out w.showCanReceiveObj);
		});
		// Six slots for a stage's special rules.
		UnityPlayer.PlaceholderContent(typeof(NormalWindow), g => g.GetComponent<NormalWindow>().specialInformItems = Children<InformItem>(g.transform, "specialInformItem", 6, true));
		UnityPlayer.PlaceholderContent(typeof(DescendWindow), g =>
		{
			DescendWindow w = g.GetComponent<DescendWindow>();
			w.specialInformItems = Children<InformItem>(g.transform, "specialInformItem", 6, true);
			w.bannerSprite = Banner(g);
			w.renderQueue = w.bannerSprite.GetComponent<SetRenderQueue>();
		});
		// The profile window's stage records, on its grid.
		UnityPlayer.PlaceholderContent(typeof(MyInformWindow), g => g.GetComponent<MyInformWindow>().grid = Child<UIGrid>(g.transform, "grid", true));
		UnityPlayer.PlaceholderContent(typeof(StageWindow), g =>
			g.GetComponent<StageWindow>().challengeButton = Child<BoxCollider>(g.transform, "challengeButton", true).gameObject);
		// The characters' and the weapons' compose charts: a row a recipe (WeaponCCBItem: the result
		// and up to five materials, each its picture and name).
		UnityPlayer.PlaceholderContent(typeof(ComposeChartWindow), g => g.GetComponent<ComposeChartWindow>().udp2 = ScrollList(g.transform, ChartRow()));
		UnityPlayer.PlaceholderContent(typeof(WeaponComposeChartWindow), g => g.GetComponent<WeaponComposeChartWindow>().udp2 = ScrollList(g.transform, ChartRow()));

		// The option window's three notice check marks (heart alarm, temple alarm, multithread).
		Resources.RegisterPrefab("Lobby/Prefabs/OptionWindow", g =>
		{
			OptionWindow w = g.GetComponent<OptionWindow>();
			w.notiCheck = new GameObject[3];
			for (int i = 0; i < 3; i++) w.notiCheck[i] = Child<Transform>(w, "notiCheck" + i, true).gameObject;
			// Its volume sliders (music, effects), whose change sets that volume.
			w.bgmSlider = Child<UISlider>(w, "bgmSlider", true);
			w.seSlider = Child<UISlider>(w, "seSlider", true);
			Wire(w.bgmSlider.onChange, w, "SetVolume_BGM", new EventDelegate.Parameter { obj = w.bgmSlider, field = "value" });
			Wire(w.seSlider.onChange, w, "SetVolume_SE", new EventDelegate.Parameter { obj = w.seSlider, field = "value" });
			// Its coupon window, opened by the coupon button, with the code's input and its close button.
			CouponManager coupon = Child<CouponManager>(w, "couponWindow", false);
			Wire(Child<UIEventTrigger>(w, "couponButton", true).onClick, coupon, "ShowWindow");
			coupon.input = Child<UIInput>(coupon, "input", true);
			coupon.exitButton = Child<UIEventTrigger>(coupon, "exitButton", true);
			Wire(coupon.exitButton.onClick, coupon, "OnCloseWindow");
		});
		// The nickname window's entrance button that opens its input window (hidden at first) with
		// the name's input and the confirm button (a collider over its sprite) that sends the name.
		Resources.RegisterPrefab("Lobby/Prefabs/Main/ChangeNicknameWindow", g =>
		{
			ChangeNicknameWindow w = g.GetComponent<ChangeNicknameWindow>();
			w.enteranceBtn = WiredButton(w, "enteranceBtn", w, "ShowInputWindow");
			w.inputWindowObj = Child<Transform>(w, "inputWindowObj", false).gameObject;
			w.input = Child<UIInput>(w.inputWindowObj.transform, "input", true);
			w.confirmButton = WiredButton(w.inputWindowObj.transform, "confirmButton", w, "OnInputData");
			Child<UISprite>(w.confirmButton.transform, "bg", true);
		});
		// tutorial: the name window (Tuto1) with its input and its confirm button, as the nickname
		// window's.
		Resources.RegisterPrefab("Tutorial/Prefabs/InputNameWindow", g =>
		{
			InputNameWindow w = g.GetComponent<InputNameWindow>();
			w.input = Child<UIInput>(w, "input", true);
			w.confirmButton = WiredButton(w, "confirmButton", w, "OnInputData");
			Child<UISprite>(w.confirmButton.transform, "bg", true);
		});
		// tutorial: the dialogs' conversation box (intro, lobby and stages): its line typed out, the
		// speaker's name and emoticon and the tap that ends the typing under objs, the speakers'
		// pictures drawing from an atlas whose material takes the picture, each with its emphasis
		// animation.
		Resources.RegisterPrefab("Tutorial/Prefabs/ConversationBox", g =>
		{
			ConversationBox box = g.GetComponent<ConversationBox>();
			box.objs = Child<Transform>(box, "objs", true).gameObject;
			box.textLabel = Child<UILabel>(box.objs.transform, "textLabel", true);
			box.writerEffect = box.textLabel.gameObject.AddComponent<TypewriterEffect>();
			box.illerSprite = Child<UISprite>(box.objs.transform, "illerSprite", true);
			box.illerSprite2 = Child<UISprite>(box.objs.transform, "illerSprite2", true);
			box.nameLabel = Child<UILabel>(box.objs.transform, "nameLabel", true);
			box.nameBgSprite = Child<UISprite>(box.objs.transform, "nameBgSprite", true);
			box.emoticonSprite = Child<UISprite>(box.objs.transform, "emoticonSprite", false);
			box.showNextButton = WiredButton(box.objs.transform, "showNextButton", box, "OnShowNextButton");
			// its next button, shown once the line is out
			box.nextButton = Child<BoxCollider>(box, "nextButton", false).gameObject;
			Wire(box.nextButton.AddComponent<UIEventTrigger>().onClick, box, "OnPressNextButton");
			LScaleAnimation_Ignore scale = box.textLabel.gameObject.AddComponent<LScaleAnimation_Ignore>();
			scale.frame = new[] { 0, 30 };
			scale.localScale = new[] { Vector3.one, Vector3.one };
			foreach (UISprite iller in new[] { box.illerSprite, box.illerSprite2 })
			{
				LPositionAnimation_Ignore move = iller.gameObject.AddComponent<LPositionAnimation_Ignore>();
				move.frame = scale.frame;
				move.localPos = new Vector3[2];
				iller.atlas = Child<UIAtlas>(iller, "atlas", true);
				iller.atlas.spriteMaterial = new Material((Shader)null);
			}
		});
		// tutorial: the lobby tutorials' spotlight over the button they lead to, and the manager
		// that starts the weapon, artifact, skill point and shop tutorials (TutorialManager).
		Resources.RegisterPrefab("Lobby/Prefabs/SpotLight", g => g.AddComponent<SpotLightImage>());
		Resources.RegisterPrefab("Tutorial/Prefabs/ServeTutorialManager", g => g.AddComponent<TutorialManager>());

		// The reward icon prefab (its name differs from its script's).
		Resources.RegisterPrefab("Lobby/Prefabs/rewardItem", g => RewardItemContent(g.AddComponent<RewardItem>().gameObject));

		// shop: the shop's tab (a toggle, one of the tabs' group, over its background sprite and
		// name) whose change calls the tab's OnClickTab with its state and index, and the goods
		// row, a button calling the Lobby's OnBuyItem with the row's id; the guerrilla shop's window
		// with its item slots (each with its collider and discount badge), one for each of the
		// three goods the server lists, and its lobby button.
		Resources.RegisterPrefab("Lobby/Prefabs/ShopTab", g =>
		{
			ShopTab tab = g.GetComponent<ShopTab>();
			UIToggle toggle = g.AddComponent<UIToggle>();
			toggle.group = 1;
			UISprite bg = Child<UISprite>(g.transform, "bg", true);
			UILabel name = Child<UILabel>(g.transform, "nameLabel", true);
			SetField(tab, "nameLabel", name);
			Wire(toggle.onChange, tab, "OnClickTab", new EventDelegate.Parameter { obj = toggle, field = "value" },
				new EventDelegate.Parameter { obj = tab, field = "index" }, new EventDelegate.Parameter(bg), new EventDelegate.Parameter(name));
		});
		Resources.RegisterPrefab("Lobby/Prefabs/shopItem", g => Wired(g, lobbyReceiver, "OnBuyItem", new EventDelegate.Parameter { obj = g.AddComponent<ShopItem>(), field = "id" }));
		Resources.RegisterPrefab("Lobby/Prefabs/GuerrillaShop/Scene_GuerrillaShop", g =>
		{
			GuerrillaShopWindow w = g.AddComponent<GuerrillaShopWindow>();
			for (int i = 0; i < 3; i++)
			{
				GuerrillaShopItem item = Child<GuerrillaShopItem>(w, "item" + i, true);
				Wired(item.gameObject, w, "OnClickItem", new EventDelegate.Parameter(i));
				item.rewardItem = NewRewardItem(item.gameObject);
				// the discount on its own badge, hidden when there is none
				item.itemDiscountRate = Child<UILabel>(Child<Transform>(item, "discount", true), "rate", true);
				// the sold-out mark of a bought slot
				LabelOn(item, "itemSoldOut", "label", false, out item.itemSoldOut).text = "@SoldOut";
				w.itemList.Add(item);
			}
			// the refresh's cost on its button
			w.refreshCost = LabelOn(w, "refreshBtnNode", "refreshCost", true, out w.refreshBtnNode);
			Wired(w.refreshBtnNode, w, "OnClickRefreshList");
		});
		PrefabWith<UIEventTrigger>("Lobby/Prefabs/GuerrillaShop/Button_GuerrillaShop");
		// A chest's card: its face turning (first child), its rise and growth, six grade stars, its
		// glow.
		Resources.RegisterPrefab("Lobby/Prefabs/ShopCard", g =>
		{
			ShopCard card = g.GetComponent<ShopCard>();
			Keyframes(Child<LRotationAnimation>(card, "cardFace", true), 2).localEulerAngle = new Vector3[2];
			Keyframes(g.AddComponent<LPositionAnimation>(), 3).localPos = new Vector3[3];
			Keyframes(g.AddComponent<LScaleAnimation>(), 2).localScale = new[] { Vector3.zero, Vector3.one };
			card.grades = new Transform[6];
			for (int i = 0; i < 6; i++) card.grades[i] = Child<Transform>(card, "grade" + i, true);
			card.cardLightTweenColor = Child<TweenColor>(card, "cardLight", true);
			card.cardLightTweenColor.gameObject.AddComponent<UISprite>();
			// its effect drawn over its light, in the buy window's panel's queue (FollowTargetDepth)
			FollowTargetDepth effect = Child<FollowTargetDepth>(card, "effect", true);
			effect.widget = card.cardLightTweenColor.GetComponent<UISprite>();
			effect.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		});
		PrefabWith<UIEventTrigger>("Lobby/Prefabs/Temple/button_LvUp_Comp");
		// A lobby character's shadow (the abyss boss's skill holder has one).
		Resources.RegisterPrefab("Play/UI/Prefabs/shadow", g => { g.AddComponent<MeshRenderer>(); g.AddComponent<UICharacterSprite>(); });
		// shop: end (the guerrilla shop window is registered here, with its slots)
		// The achievement window, saved hidden: the lobby makes it at its start and shows it only
		// while the achievements are open.
		Resources.RegisterPrefab("Lobby/Prefabs/Achievement/AChievementWindow", g =>
		{
			g.SetActive(false);
			AchievementWindow w = g.AddComponent<AchievementWindow>();
			w.exitbtn = Child<UIEventTrigger>(w, "exitbtn", true).gameObject;
			w.platformIcon = Child<UISprite>(w, "platformIcon", true);
			w.platformIcon.gameObject.AddComponent<UIEventTrigger>();
			w.udp2 = ScrollList(w, Template("achievementItem", t => t.AddComponent<AchievementItem>().rewardItem = NewRewardItem(t)));
		});
		// The achievement window's category button: its collider with its click trigger, which the
		// window wires, its background, and its count on its badge.
		Resources.RegisterPrefab("Lobby/Prefabs/Achievement/AchieveCategoryBtn", g =>
		{
			AchieveCategoryBtn b = g.GetComponent<AchieveCategoryBtn>();
			g.AddComponent<BoxCollider>();
			b.eventTrigger = g.AddComponent<UIEventTrigger>();
			SetField(b, "bg", Child<UISprite>(b, "bg", true));
			b.completeCountLabel = LabelOn(b, "completeObj", "completeCountLabel", false, out b.completeObj);
		});
		// The achievement button, its count on the badge that shows while rewards wait.
		Resources.RegisterPrefab("Lobby/Prefabs/Achievement/Button_Achievement", g =>
		{
			Button_Achievement b = g.AddComponent<UIEventTrigger>().gameObject.GetComponent<Button_Achievement>();
			b.completeObj = Child<Transform>(b, "completeObj", false).gameObject;
			b.completeCountLabel = Child<UILabel>(b.completeObj.transform, "completeCountLabel", true);
		});
		// A chapter's temple on the world map: its click trigger (wired by Set) over its enter collider.
		Resources.RegisterPrefab("Lobby/Prefabs/Chapters/ChapterTempleItem", g => { g.AddComponent<UIEventTrigger>(); g.GetComponent<ChapterTempleItem>().enterCollider = g.AddComponent<BoxCollider>(); });
		PrefabWith<UIEventTrigger>("Lobby/Prefabs/Button_WebviewEvent");
		PrefabWith<UIEventTrigger>("Lobby/Prefabs/UnLockIcon");

		SceneManager.RegisterScene("Lobby", () =>
		{
			// shop: the play manager, which outside play keeps lobby characters' skills (the abyss
			// boss's skill icons, the character book's attack); it wakes before the lobby manager,
			// whose Awake sets the time scale back to 1 after it. One buff particle a buff kind, as in
			// Play.
			Root<PlayManager>().MAX_BUFF_TYPE_COUNT = 19;
			LobbyManager lm = Root<LobbyManager>();
			// The UI root with its anchor, where windows loaded at run time are put.
			lm.rootTf = new GameObject("UI Root").transform;
			Child<Transform>(lm.rootTf, "Anchor", true);
			// tutorial: its camera, the main one (the tutorials' spotlight is sized by it).
			Viewport(Child<Camera>(lm.rootTf, "Camera", true)).gameObject.tag = "MainCamera";
			lm.characInformWindow = Child<CharacInformWindow>(lm, "characInformWindow", false).gameObject;
			// The rank-up popup: its new skills' icons, copies of one (a sprite and the skill's
			// index), on its grid.
			UserRankUpWindow rankUp = lm.userRankUpWindow = Child<UserRankUpWindow>(lm, "userRankUpWindow", false);
			rankUp.skillPointGrid = Child<UIGrid>(rankUp, "skillPointGrid", true);
			rankUp.newSkillIconObj = UnityPlayer.Prefab("newSkillIcon", typeof(UISprite), typeof(ID));
			// The extraction window, whose success popup is a popup of its own.
			lm.exctractionWindow = Child<ExtractionWindow>(lm, "exctractionWindow", false);
			lm.exctractionWindow.successGetPowderWindow = Child<OpenedWeaponSkillWindow>(lm, "successGetPowderWindow", false);
			// items: the item screens' windows (ItemsContent below), whose buttons call the scene's
			// event receiver.
			ItemsContent(lm, lobbyReceiver = Root<LobbyEventReciever>());
			// The web view event's checker, whose button goes on the main window.
			SetField(Child<WebviewEventChecker>(lm, "webviewEventChecker", true), "buttonParent", lm.scene_Main.transform);
			// The main window's buttons that the tutorials lock (their collider), each opening its screen.
			string[] buttons = { "Button_Weapon", "Button_SkillPoint", "Button_Artifact", "Button_Market", "Button_Challenge", "Button_Ability", "Button_Goddess" };
			string[] screens = { "OnGoToWeaponScene", "OnGoToSkillPointScene", "OnGoToArtifactScene", "OnClickGoToShopScene", "OnGoToChallengeScene", "OnGoToAbillityScene", "OnGoToGoddessScene" };
			for (int i = 0; i < buttons.Length; i++)
			{
				LobbyButton b = Child<LobbyButton>(lm.scene_Main, buttons[i], true);
				SetField(b, "col", b.gameObject.AddComponent<BoxCollider>());
				Wire(b.gameObject.AddComponent<UIEventTrigger>().onClick, i < 5 ? lobbyReceiver : lm.scene_Main, screens[i]);
			}
			// The top bar with the currencies shows in every lobby window.
			lm.defaultWindow = Child<DefaultWindow>(lm, "defaultWindow", true);
			// chat: the top bar's chat window, active (its Start logs in to the chat server), with its
			// big window pointing back at it as the prefab links them.
			ChatWindow chat = lm.defaultWindow.chatWindow = Child<ChatWindow>(lm.defaultWindow, "chatWindow", true);
			chat.bigWindow = Child<ChatWin_Child_Big>(chat, "bigWindow", false);
			chat.bigWindow.chatWindow = chat;
			// Its text field and its list of lines, shown.
			chat.bigWindow.input = Child<UIInput>(chat.bigWindow, "input", true);
			chat.bigWindow.gridTf = Child<UIGrid>(chat.bigWindow, "grid", true).transform;
			// The short message popup: its text and how long it stays.
			lm.PopUpObj = Child<PopUpItem>(lm, "PopUpObj", false).gameObject;
			lm.PopUpObj.AddComponent<Timer>();
			// The saved run's window, shown when a run is saved: its continue button, and its exit
			// button (a popup's), whose close drops the save.
			lm.savedDataWindow = Child<SystemBackBase>(lm, "savedDataWindow", false).gameObject;
			WiredButton(lm.savedDataWindow.transform, "continueButton", lobbyReceiver, "OnLoadGame");
			// The post box lists one post item a post, in the post panel (the window object itself
			// stays hidden).
			lm.scene_Post = Child<PostWindow>(lm, "scene_Post", false);
			lm.postPanel = Child<UIPanel>(lm, "postPanel", false).gameObject;
			lm.scene_Post.udp2 = ScrollList(lm.postPanel.transform, Template("postItem", g => g.AddComponent<PostItem>().rewardItem = NewRewardItem(g)));
			// The post badge: the count of posts on its icon, which the code hides when none is left.
			lm.newPostCount = LabelOn(lm, "newPostIcon", "newPostCount", false, out lm.newPostIcon);
			// The stage select shows the rewards a chapter can give, one reward icon each.
			lm.scene_SelectStage = Child<SelectStageWindow>(lm, "scene_SelectStage", false);
			lm.scene_SelectStage.showCanGetItemObj = NewRewardItem(lm.scene_SelectStage.gameObject).gameObject;
			// Its previous and next chapter buttons.
			lm.scene_SelectStage.moveChapterLeftButtonObj = WiredButton(lm.scene_SelectStage, "moveChapterLeftButtonObj", lm.scene_SelectStage, "OnNextChapter", new EventDelegate.Parameter(false));
			lm.scene_SelectStage.moveChapterRightButtonObj = WiredButton(lm.scene_SelectStage, "moveChapterRightButtonObj", lm.scene_SelectStage, "OnNextChapter", new EventDelegate.Parameter(true));
			// Its hint over a locked stage: a label (with its font's material) that fades out.
			ShowInformWhenOpenItem hint = lm.scene_SelectStage.showInformWhenOpenItem = Child<ShowInformWhenOpenItem>(lm.scene_SelectStage, "showInformWhenOpenItem", false);
			hint.informLabel = Child<UILabel>(hint, "informLabel", true);
			hint.informLabel.material = new Material((Shader)null);
			ColorAnimation fade = hint.informLabel.gameObject.AddComponent<ColorAnimation>();
			fade.frame = new[] { 0, 80 };
			fade.brightness = new float[2];
			fade.color = new[] { Color.white, new Color(1f, 1f, 1f, 0f) };
			fade.easeType = new ColorAnimation.PosEaseType[2];
			// The help window: its title, its category list (a button each: its collider with its
			// click trigger, which the window wires, its background and its name) and the page shown
			// under it; a name's key is put into its label.
			HelpManager help = Root<HelpManager>();
			HelpWindow helpWindow = Child<HelpWindow>(help, "window", false);
			SetField(help, "window", helpWindow);
			SetField(helpWindow, "title", Child<UILabel>(helpWindow, "title", true).gameObject.AddComponent<UILocalize>());
			SetField(helpWindow, "categorySV", ScrollList(helpWindow, Template("helpCategoryBtn", g =>
			{
				HelpCategoryBtn btn = g.AddComponent<HelpCategoryBtn>();
				g.AddComponent<BoxCollider>();
				btn.eventTrigger = g.AddComponent<UIEventTrigger>();
				SetField(btn, "bg", Child<UISprite>(btn, "bg", true));
				UILabel text = Child<UILabel>(btn, "text", true);
				SetField(btn, "text", text);
				SetField(btn, "localize", text.gameObject.AddComponent<UILocalize>());
			})));
			SetField(helpWindow, "contentsContainer", Child<Transform>(helpWindow, "contents", true).gameObject);
			Root<GuerrillaShopManager>();
			CloudManager cm = Root<CloudManager>();
			cm.cloudObj = UnityPlayer.Prefab("cloud", typeof(UISprite));
			cm.startGenerateCount = 6;
			// The clouds' atlas, with the sprite names the lobbies ask for (mainCloud0, worldCloud0).
			UIAtlas clouds = Child<UIAtlas>(cm, "cloudAtlas", true);
			foreach (string n in new[] { "mainCloud0", "worldCloud0" })
				clouds.spriteList.Add(new UISpriteData { name = n, width = 200, height = 100 });
			cm.cloudObj.GetComponent<UISprite>().atlas = clouds;
			Root<LobbySoundManager>();
			// shop: the inventory's manager (the Title's one is not kept), which the shop rows ask for
			// pass counts; the challenge windows (ChallengeContent below).
			Root<InventoryDataManager>();
			ChallengeContent(lm);
			ShopContent(lm);
		});
	}

	// The Lobby's event receiver, which its buttons call.
	static LobbyEventReciever lobbyReceiver;

	// A prefab template that the scene's inspector refers to, kept under the start's own path.
	static GameObject Template(string name, System.Action<GameObject> build)
	{
		Resources.RegisterPrefab("Start/" + name, build);
		return Resources.Load<GameObject>("Start/" + name);
	}

	// An event (a button's or toggle's list) wired to target's method with these arguments, as the
	// inspector wires it.
	static void Wire(System.Collections.Generic.List<EventDelegate> list, MonoBehaviour target, string method, params EventDelegate.Parameter[] args)
	{
		EventDelegate call = new EventDelegate(target, method);
		for (int i = 0; i < args.Length; i++) call.parameters[i] = args[i];
		list.Add(call);
	}

	// Sets a script's private inspector field, as the scene file would.
	static void SetField(Component c, string field, object value)
	{
		c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
	}

	// A scroll list under parent: its rows are copies of template on its grid.
	static UIDraggablePanel2 ScrollList(Component parent, GameObject template)
	{
		UIDraggablePanel2 list = Child<UIDraggablePanel2>(parent, "udp2", true);
		list.TemplatePrefab = template;
		list.gridObj = Child<UIGrid>(list, "grid", true).gameObject;
		return list;
	}

	static GameObject ChartRow()
	{
		return Template("weaponCCBItem", g =>
		{
			WeaponCCBItem row = g.AddComponent<WeaponCCBItem>();
			System.Func<string, ComposeChartMatItem> item = n =>
			{
				ComposeChartMatItem m = Child<ComposeChartMatItem>(row, n, true);
				m.nameLabel = Child<UILabel>(m, "nameLabel", true);
				return m;
			};
			row.resultItem = item("resultItem");
			row.matItems = new[] { item("mat0"), item("mat1"), item("mat2"), item("mat3"), item("mat4") };
		});
	}

	// A reward icon under parent as the rewardItem prefab holds it: its three sprites (cover, icon,
	// background) and its amount label.
	static RewardItem NewRewardItem(GameObject parent)
	{
		RewardItem r = Child<RewardItem>(parent.transform, "rewardItem", true);
		RewardItemContent(r.gameObject);
		return r;
	}

	static void RewardItemContent(GameObject g)
	{
		RewardItem r = g.GetComponent<RewardItem>();
		r.sprites = new UISprite[3];
		for (int i = 0; i < 3; i++) r.sprites[i] = Child<UISprite>(r, "sprite" + i, true);
	}

	// shop: the shop window's chest opening: the guide's picture that slides in, the plain and the
	// guide's box, each showing its cards in turn (slot 0 the plain card, 1 the highlighted one).
	static void ShopContent(LobbyManager lm)
	{
		ShopWindow shop = lm.scene_Shop = Child<ShopWindow>(lm, "scene_Shop", false);
		// the goods rows' grid; the row loaded with the Lobby, whose receiver it calls
		shop.grid = Child<UIGrid>(shop, "grid", true);
		Resources.Load("Lobby/Prefabs/shopItem");
		BuyAnimationWindow buy = shop.buyAnimationWindow = Child<BuyAnimationWindow>(shop, "buyAnimationWindow", false);
		buy.gameObject.AddComponent<UIPanel>();
		buy.illerMySprite = Child<MySprite>(buy, "illerMySprite", true);
		buy.illerMySprite.atlas = Child<UIAtlas>(buy, "illerAtlas", true);
		buy.illerMySprite.atlas.spriteList.Add(new UISpriteData { name = "iller", width = 512, height = 512 });
		buy.illerMySprite.spriteName = "iller";
		Keyframes(buy.illerMySprite.gameObject.AddComponent<LPositionAnimation>(), 2).localPos = new Vector3[2];
		buy.normalBox = ChestBox(buy, "normalBox");
		buy.illerBox = ChestBox(buy, "illerBox");
		// its exit button
		buy.exitButton = WiredButton(buy, "exitButton", buy, "ShutDownAnimation");
	}

	static GameObject ChestBox(Component parent, string name)
	{
		SetActiveTimer box = Child<SetActiveTimer>(parent, name, false);
		box.particles = new[] { Child<Transform>(box, "card", false).gameObject, Child<Transform>(box, "goodCard", false).gameObject };
		box.timer = new[] { 1f, 4f };
		return box.gameObject;
	}

	// A keyframe animation of count keys, 30 fixed steps apart.
	static T Keyframes<T>(T anim, int count) where T : MyAnimationBase
	{
		anim.frame = new int[count];
		for (int i = 0; i < count; i++) anim.frame[i] = 30 * i;
		anim.easeType = new PosEaseType[count];
		return anim;
	}

	// shop: the climb-top window's three tabs (background and label), their scroll views with a
	// rank list each; the abyss window's reward icons and its ranking list; the special dungeons'
	// banners; the stage window's temple part.
	static void ChallengeContent(LobbyManager lm)
	{
		ClimbTopWindow climb = lm.scene_ClimbTop = Child<ClimbTopWindow>(lm, "scene_ClimbTop", false);
		climb.udp2 = new UIDraggablePanel2[3];
		climb.scroll = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Transform tab = Child<Transform>(climb, "tab" + i, true);
			Child<UISprite>(tab, "bg", true);
			Child<UILabel>(tab, "label", true);
			climb.scroll[i] = Child<Transform>(climb, "scroll" + i, false).gameObject;
			climb.udp2[i] = ScrollList(climb.scroll[i].transform, Template("topRankItem", g => g.AddComponent<TopRankItem>()));
		}
		// Its own row and record.
		climb.myRankItem = Child<TopRankItem>(climb, "myRankItem", true);
		climb.myInformItem = Child<MyClimbTopRankItem>(climb, "myInformItem", true);
		// Its rank rewards: a row a tier, with its four reward icons.
		climb.rankRewardWindow = Child<RankRewardsWindow>(climb, "rankRewardWindow", false);
		climb.rankRewardWindow.udp2 = ScrollList(climb.rankRewardWindow, Template("rankRewardItem", g =>
		{
			RankRewardItem row = g.AddComponent<RankRewardItem>();
			row.rewardItems = new RewardItem[4];
			for (int i = 0; i < 4; i++) row.rewardItems[i] = NewRewardItem(g);
		}));
		AbyssWindow abyss = lm.scene_Abyss = Child<AbyssWindow>(lm, "scene_Abyss", false);
		// Its floors tab: the hearts, the floor, its rewards and the next milestone's.
		GameObject floors = Child<Transform>(abyss, "dungeonList", true).gameObject;
		abyss.heartLabel = Child<UILabel>(floors.transform, "heartLabel", true);
		abyss.floorLabel = Child<UILabel>(floors.transform, "floorLabel", true);
		abyss.nextImportantFloorRewardLabel = Child<UILabel>(floors.transform, "nextImportantFloorRewardLabel", true);
		abyss.rewardItems = new RewardItem[4];
		abyss.firstRewardItems = new RewardItem[4];
		for (int i = 0; i < 4; i++)
		{
			abyss.rewardItems[i] = NewRewardItem(floors);
			abyss.firstRewardItems[i] = NewRewardItem(floors);
		}
		abyss.udp = ScrollList(abyss, Template("topRankItem", g => g.AddComponent<TopRankItem>()));
		// Its first-clear rewards window: a row every fifth floor, with its reward icon, labels and
		// receive button (a sprite on a collider).
		abyss.abyssRewardsWindow = Child<AbyssRewardsWindow>(abyss, "abyssRewardsWindow", false);
		abyss.abyssRewardsWindow.udp2 = ScrollList(abyss.abyssRewardsWindow, Template("abyssRewardItem", g =>
		{
			AbyssRewardItem row = g.AddComponent<AbyssRewardItem>();
			row.rewardItem = NewRewardItem(g);
			row.titleLabel = Child<UILabel>(row, "titleLabel", true);
			row.nameLabel = Child<UILabel>(row, "nameLabel", true);
			row.recvLabel = Child<UILabel>(row, "recvLabel", true);
			row.recvButtonSprite = Child<UISprite>(Child<BoxCollider>(row, "recvButton", true), "sprite", true);
		}));
		// Its floor picture (an atlas whose texture the picture replaces) and its two tabs' contents.
		abyss.illerSprite = Child<UISprite>(abyss, "illerSprite", true);
		abyss.illerSprite.atlas = Child<UIAtlas>(abyss, "illerAtlas", true);
		abyss.illerSprite.atlas.spriteMaterial = new Material(new Shader());
		abyss.dungeonListUIs = new[] { floors, Child<Transform>(abyss, "bossSkills", true).gameObject };
		abyss.rankingListUIs = new[] { abyss.udp.gameObject };
		// Its tabs: the floors and the ranking.
		for (int i = 0; i < 2; i++) Tab(abyss, "tab", i, 3, "OnTapRank").startsActive = i == 0; // the floors on, as it opens
		// The special dungeons' three banners (descend, daily, black market), a serialized private
		// field as the scene file sets it.
		SpecialDungeonWindow dungeons = lm.scene_SpecialDungeon = Child<SpecialDungeonWindow>(lm, "scene_SpecialDungeon", false);
		SpecialDungeonItem[] banners = new SpecialDungeonItem[3];
		for (int i = 0; i < 3; i++) banners[i] = Child<SpecialDungeonItem>(dungeons, "dungeonItem" + i, true);
		SetField(dungeons, "dungeonItems", banners);
		// The stage window (stage and temple) with its challenge and fast defence buttons and its
		// costs, and its temple part with its production's reward icon.
		StageWindow stage = lm.scene_StageInform = Child<StageWindow>(lm, "scene_StageInform", false);
		stage.challengeButton = WiredButton(stage, "challengeButton", lobbyReceiver, "OnGameStart");
		stage.fastDefButton = WiredButton(stage, "fastDefButton", lobbyReceiver, "OnFastDefence");
		stage.stageItem = Child<StageItem>(stage, "stageItem", true);
		// Its life or difficulty slots on a grid, and its clear rewards on theirs (with the reroll
		// count).
		stage.stageItem.grid = Child<UIGrid>(stage.stageItem, "grid", true);
		stage.rewardsWindow = Child<RewardsWindow>(stage, "rewardsWindow", true);
		stage.rewardsWindow.rewardsGrid = Child<UIGrid>(stage.rewardsWindow, "rewardsGrid", true);
		// The fast defence's result window lays its reward icons out on a grid.
		stage.fastDefInformWindow = Child<StageInformWindow>(stage, "fastDefInformWindow", false);
		stage.fastDefInformWindow.rewardItemsParent = Child<UIGrid>(stage.fastDefInformWindow, "rewardItems", true).transform;
		// Its costs (hearts, tickets, hearts again, tickets), each label on its own icon.
		stage.stageItem.needHeartsLabel = new UILabel[4];
		for (int i = 0; i < 4; i++) stage.stageItem.needHeartsLabel[i] = Child<UILabel>(Child<Transform>(stage.stageItem, "need" + i, true), "label", true);
		stage.stageItem.templeWindow = Child<TempleWindow>(stage.stageItem, "templeWindow", false);
		stage.stageItem.templeWindow.rewardItem = NewRewardItem(stage.stageItem.templeWindow.gameObject);
		// Its level-up's rest time on the slider that a running level-up shows.
		stage.stageItem.templeWindow.restTimeSlider = Child<UISlider>(stage.stageItem.templeWindow, "restTimeSlider", false);
		stage.stageItem.templeWindow.restTimeLabel = Child<UILabel>(stage.stageItem.templeWindow.restTimeSlider, "restTimeLabel", true);
		// Its level-up button, which opens the level-up window.
		stage.stageItem.templeWindow.upgradeButtonObj = WiredButton(stage.stageItem.templeWindow, "upgradeButton", stage.stageItem.templeWindow, "OnShow");
		// The temple's level-up window: the current and the next level's columns, its button (the
		// status label's parent, with its collider).
		TempleLevelUpWindow levelUp = stage.stageItem.templeWindow.templeLevelUpWindow = Child<TempleLevelUpWindow>(stage.stageItem.templeWindow, "templeLevelUpWindow", false);
		levelUp.templeLevelUpItems = new[] { Child<TempleLevelUpItem>(levelUp, "now", true), Child<TempleLevelUpItem>(levelUp, "next", true) };
		// its materials, on a grid
		levelUp.grid = Child<UIGrid>(levelUp, "grid", true);
		levelUp.label_StatusLabel = Child<UILabel>(WiredButton(levelUp, "levelUpButton", levelUp, "OnLetsStartLevelUp").transform, "label", true);
	}
	// shop: end

	static void PrefabWith<T>(string path) where T : Component
	{
		Resources.RegisterPrefab(path, g => g.AddComponent<T>());
	}

	// items: the inventory, artifact, ability, skill point, goddess, character and weapon windows'
	// objects that their scripts index or look up by component: lists, icon and material slots,
	// buttons (a collider holding its widgets); and the data prefabs they load.
	static void ItemsContent(LobbyManager lm, LobbyEventReciever receiver)
	{
		// The main window's inventory: its four tabs (a collider holding the tab's image and label),
		// item list, and sell and compose windows with their buttons.
		if (lm.scene_Main == null) lm.scene_Main = Child<MainWindow>(lm, "scene_Main", false);
		InventoryWindow iw = lm.scene_Main.inventoryWindow = Child<InventoryWindow>(lm.scene_Main, "inventoryWindow", false);
		iw.udp2 = Child<UIDraggablePanel2>(iw, "udp2", true);
		iw.udp2.TemplatePrefab = UnityPlayer.Prefab("inventoryItem", typeof(InventoryItem));
		iw.udp2.gridObj = Child<UIGrid>(iw.udp2, "grid", true).gameObject;
		iw.sortTaps = new GameObject[4]; iw.sortTapImages = new UISprite[4]; iw.sortTapLabels = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			BoxCollider tap = Child<BoxCollider>(iw, "tap" + i, true);
			iw.sortTapImages[i] = Child<UISprite>(tap, "image", true);
			iw.sortTaps[i] = iw.sortTapImages[i].gameObject;
			iw.sortTapLabels[i] = Child<UILabel>(tap, "label", true);
		}
		// The selected item's name, count and text on the panel the code hides with no selection.
		iw.itemNameLabel = LabelOn(iw, "selectedObj", "itemNameLabel", false, out iw.selectedObj);
		iw.itemCountLabel = Child<UILabel>(iw.selectedObj.transform, "itemCountLabel", true);
		iw.itemInformLabel = Child<UILabel>(iw.selectedObj.transform, "itemInformLabel", true);
		iw.itemSellWindow = Child<ItemSellWindow>(iw, "itemSellWindow", false);
		iw.itemSellWindow.inventoryWindow = iw;
		iw.itemSellWindow.sellButtonWidgets = Buttons<UIWidget>(iw.itemSellWindow, "sellButton", 2);
		Wire(iw.itemSellWindow.sellButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, iw.itemSellWindow, "Sell");
		iw.composeItemWindow = Child<ComposeItemWindow>(iw, "composeItemWindow", false);
		iw.composeItemWindow.inventoryWindow = iw;
		iw.composeItemWindow.composeButtonWidgets = Buttons<UIWidget>(iw.composeItemWindow, "composeButton", 2);
		Wire(iw.composeItemWindow.composeButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, iw.composeItemWindow, "OnCompose");
		// Its success popup, a popup of its own (the compose window hides itself as it shows it).
		iw.composeItemWindow.composeSuccessWindow = Child<ComposeSuccessWindow>(lm, "composeSuccessWindow", false);
		// Its count slider, whose change shows the count.
		iw.composeItemWindow.countBar = Child<UISlider>(iw.composeItemWindow, "countBar", true);
		Wire(iw.composeItemWindow.countBar.onChange, iw.composeItemWindow, "SetCurrentCount");
		// The sell and compose windows' plus and minus buttons, each stepping the count while pressed,
		// as the goddess gift window's (below).
		PlusMinusButtons(iw.itemSellWindow, iw.itemSellWindow);
		PlusMinusButtons(iw.composeItemWindow, iw.composeItemWindow);

		// The artifact screen: its list, equip slots, level-up and sell windows with their slots and
		// buttons, and the artifact inform window's rows.
		RegisterArtifacts();
		GameObject artifactIcon = UnityPlayer.Prefab("artifactIcon", typeof(ArtifactItem));
		ArtifactWindow aw = lm.scene_Artifact = Child<ArtifactWindow>(lm, "scene_Artifact", false);
		aw.udp2 = Child<UIDraggablePanel2>(aw, "udp2", true);
		aw.udp2.TemplatePrefab = artifactIcon;
		aw.inventoryGrid = Child<UIGrid>(aw.udp2, "grid", true);
		aw.udp2.gridObj = aw.inventoryGrid.gameObject;
		// Its equip slots, on the equip panel that sell mode hides, each a click trigger over its
		// collider calling OnClickLinkArtifact with its index and itself.
		aw.selectArtifactWindowObj = Child<Transform>(aw, "selectArtifactWindowObj", true).gameObject;
		aw.selectArtifactItems = Children<ArtifactItem>(aw.selectArtifactWindowObj.transform, "slot", MagicDataManager.MAX_SLOT_COUNT, true);
		for (int i = 0; i < aw.selectArtifactItems.Length; i++)
			Wired(aw.selectArtifactItems[i].gameObject, receiver, "OnClickLinkArtifact", new EventDelegate.Parameter(i), new EventDelegate.Parameter(aw.selectArtifactItems[i]));
		aw.buyButtonObj = WiredButton(aw, "buyButtonObj", receiver, "UpgradeMana");
		// Its level-up, grade-up, sell and extraction buttons, each opening its window (the sell
		// window in its mode), as the weapon screen's.
		WiredButton(aw, "levelUpButton", receiver, "OnLevelUpArtifact");
		WiredButton(aw, "gradeUpButton", receiver, "OnGradeUpArtifact");
		WiredButton(aw, "sellButton", receiver, "OnSellArtifact", new EventDelegate.Parameter(false));
		WiredButton(aw, "extractionButton", receiver, "OnSellArtifact", new EventDelegate.Parameter(true));
		// The prompt an empty slot tapped shows (an artifact to choose next), its icon over that slot.
		PrefabWith<ArtifactItem>("Lobby/Prefabs/PlzChoiceArtifactRight");
		LevelUpArtifactWindow law = aw.levelUpArtifactWindow = Child<LevelUpArtifactWindow>(aw, "levelUpArtifactWindow", false);
		// Its exit button (which back clicks) ends level-up mode, as the sell window's (below); so
		// does the grade-up window's.
		law.exitButton = WiredButton(law, "exitButton", receiver, "OnShutDownLevelUpArtifact").GetComponent<UIEventTrigger>();
		law.udp2 = ArtifactList(law, artifactIcon, "levelUpButton", out law.grid, out law.informStrObj, out law.levelUpArtifactItems, out law.levelUpButtonWidgets, out law.showArtifactItem);
		// Its button (its collider on once two artifacts are chosen) asks to level up, as the weapon's;
		// the grade-up window's asks to grade up.
		Wire(law.levelUpButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, receiver, "OnLetsLevelUpArtifact");
		// The grade-up window holds the same.
		GradeUpArtifactWindow gaw = aw.gradeUpArtifactWindow = Child<GradeUpArtifactWindow>(aw, "gradeUpArtifactWindow", false);
		gaw.exitButton = WiredButton(gaw, "exitButton", receiver, "OnShutDownGradeUpArtifact").GetComponent<UIEventTrigger>();
		gaw.udp2 = ArtifactList(gaw, artifactIcon, "gradeUpButton", out gaw.grid, out gaw.informStrObj, out gaw.gradeUpArtifactItems, out gaw.gradeUpButtonWidgets, out gaw.showArtifactItem);
		Wire(gaw.gradeUpButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, receiver, "OnLetsGradeUpArtifact");
		SellArtifactWindow saw = aw.sellArtifactWindow = Child<SellArtifactWindow>(aw, "sellArtifactWindow", false);
		// Its exit button (which back clicks) ends sell mode, as the weapon's (below).
		saw.exitButton = WiredButton(saw, "exitButton", receiver, "OnShutDownSellArtifact").GetComponent<UIEventTrigger>();
		saw.sellMatObjs = Objects<ArtifactItem>(saw, "mat", 9);
		// Each slot (shown with an artifact chosen) a click trigger over its collider calling
		// OnClickLinkArtifact with its index and itself, as the equip slots, which takes it back off.
		for (int i = 0; i < saw.sellMatObjs.Length; i++)
			Wired(saw.sellMatObjs[i], receiver, "OnClickLinkArtifact", new EventDelegate.Parameter(i), new EventDelegate.Parameter(saw.sellMatObjs[i].GetComponent<ArtifactItem>()));
		// Its sell button as the weapon's (below): the price on it is the window's price label.
		Transform artifactSell = WiredButton(saw, "sellButton", receiver, "OnLetsSellArtifact").transform;
		saw.sellButtonWidgets = new UIWidget[] { Child<UISprite>(artifactSell, "bg", true), Child<UISprite>(artifactSell, "icon", true),
			saw.priceLabel = Child<UILabel>(artifactSell, "price", true), Child<UILabel>(artifactSell, "label", true) };
		// The window a failed level-up shows (LevelUpResultWindow: the artifact's icon, name, level).
		lm.levelUpResultWindow = Child<LevelUpResultWindow>(lm, "levelUpResultWindow", false).gameObject;
		ArtifactInformWindow aiw = Child<ArtifactInformWindow>(lm, "artifactInformWindow", false);
		lm.artifactInformWindow = aiw.gameObject;
		aiw.levelLabels = Children<UILabel>(aiw, "level", 6, true);
		aiw.statusLabels = Children<UILabel>(aiw, "status", 6, true);
		aiw.gradeUnits = Objects<Transform>(aiw, "grade", 7);
		aiw.equipButton = Child<BoxCollider>(aiw, "equipButton", false).gameObject;
		Wire(aiw.equipButton.AddComponent<UIEventTrigger>().onClick, receiver, "OnEquipInArtifactInform");
		// Its sell and extraction buttons, which open the extraction window as a weapon's do.
		WiredButton(aiw, "Button_Sell", receiver, "OnOpenExtractionWindow", new EventDelegate.Parameter(false));
		WiredButton(aiw, "Button_Extraction", receiver, "OnOpenExtractionWindow", new EventDelegate.Parameter(true));

		// The ability screen: its list of abilities, slot column, equip button and slot window's open
		// button (each status label on a collider).
		AbillityWindow abw = lm.scene_Abillity = Child<AbillityWindow>(lm, "scene_Abillity", false);
		abw.udp2 = Child<UIDraggablePanel2>(abw, "udp2", true);
		abw.udp2.TemplatePrefab = UnityPlayer.Prefab("abillityItem", typeof(AbillityItem));
		abw.udp2.gridObj = Child<UIGrid>(abw.udp2, "grid", true).gameObject;
		abw.slotTf = Child<Transform>(abw, "slots", true);
		abw.statusLabel = Child<UILabel>(Child<BoxCollider>(abw, "equipButton", false), "status", true);
		Wire(abw.statusLabel.transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, abw, "OnLetsEquip");
		abw.openSlotWindow = Child<OpenAbillitySlotWindow>(abw, "openSlotWindow", false);
		abw.openSlotWindow.label_Status = Child<UILabel>(Child<BoxCollider>(abw.openSlotWindow, "openButton", true), "status", true);
		Wire(abw.openSlotWindow.label_Status.transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, abw.openSlotWindow, "OnLetsStartLevelUp");

		// The skill points' data prefabs (start/SkillPointPrefabs.cs).
		RegisterSkillPoints();
		// The skill point screen: its list of skills (a click selects one) and its tabs (each an
		// image and a label).
		SkillPointWindow spw = lm.scene_SkillPoint = Child<SkillPointWindow>(lm, "scene_SkillPoint", false);
		// the selected skill's current and next level columns
		spw.curSpStatItem = Child<ShowSPStatItem>(spw, "curSpStatItem", true);
		spw.nextSpStatItem = Child<ShowSPStatItem>(spw, "nextSpStatItem", true);
		spw.udp2 = Child<UIDraggablePanel2>(spw, "udp2", true);
		spw.udp2.TemplatePrefab = Clicked<SkillItem>("skillItem", receiver, "OnClickSkillPointIcon");
		spw.udp2.gridObj = Child<UIGrid>(spw.udp2, "grid", true).gameObject;
		for (int i = 0; i < 9; i++)
			Tab(spw, "Tap", i, 2, "OnTap").startsActive = i == 0; // the first on, as the screen opens
		// Its buy button (one point) holding the buy-max button (the points affordable).
		spw.buyButtonObj = WiredButton(spw, "buyButton", receiver, "OnUpgradeSkill", new EventDelegate.Parameter { obj = spw, field = "count_One" });
		spw.buyMaxButtonObj = WiredButton(spw.buyButtonObj.transform, "buyMaxButton", receiver, "OnUpgradeSkill", new EventDelegate.Parameter { obj = spw, field = "count_Max" });

		// The goddess screen: its list of goddesses, the inform window (five abilities, the present
		// and quest buttons' labels on colliders), the present window (gift slots, runes list,
		// present button) and the quest window.
		PrefabWith<ShowGoddessItem>("Lobby/Prefabs/Goddess/showGoddessItem");
		GoddessWindow gw = lm.scene_Goddess = Child<GoddessWindow>(lm, "scene_Goddess", false);
		gw.grid = Child<UIGrid>(gw, "grid", true);
		GoddessInformWindow giw = gw.goddessInformWindow = Child<GoddessInformWindow>(gw, "goddessInformWindow", false);
		giw.abillityItems = Children<AbillityItem>(giw, "abillity", 5, true);
		giw.presentLabel = Child<UILabel>(Child<BoxCollider>(giw, "presentButton", true), "label", true);
		giw.questLabel = Child<UILabel>(Child<BoxCollider>(giw, "questButton", true), "label", true);
		Wire(giw.presentLabel.transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, giw, "OnShowPresentWindow");
		Wire(giw.questLabel.transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, giw, "OnShowQuestWindow");
		GoddessPresentWindow gpw = giw.goddessPresentWindow = Child<GoddessPresentWindow>(giw, "goddessPresentWindow", false);
		// its goddess, and the rune selected, with its count and count slider (whose change sets the
		// count), on the panel the code shows with a selection
		gpw.showGoddessItem = Child<ShowGoddessItem>(gpw, "showGoddessItem", true);
		gpw.itemInformObj = Child<Transform>(gpw, "itemInformObj", false).gameObject;
		gpw.selectedItem = Child<InventoryItem>(gpw.itemInformObj.transform, "selectedItem", true);
		gpw.countLabel = Child<UILabel>(gpw.itemInformObj.transform, "countLabel", true);
		gpw.countSlider = Child<UISlider>(gpw.itemInformObj.transform, "countSlider", true);
		Wire(gpw.countSlider.onChange, gpw, "SetCurrentCount");
		// Its plus and minus buttons beside the slider.
		PlusMinusButtons(gpw.itemInformObj.transform, gpw);
		gpw.willGiveItems = Children<InventoryItem>(gpw, "willGive", 4, true);
		gpw.udp2 = Child<UIDraggablePanel2>(gpw, "udp2", true);
		gpw.udp2.TemplatePrefab = UnityPlayer.Prefab("inventoryItem", typeof(InventoryItem));
		gpw.udp2.gridObj = Child<UIGrid>(gpw.udp2, "grid", true).gameObject;
		gpw.presentButtonWidgets = Buttons<UIWidget>(gpw, "presentButton", 2);
		Wire(gpw.presentButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, gpw, "OnPresent");
		// The quest window: its materials' grid and its quest button.
		GoddessQuestWindow gqw = giw.goddessQuestWindow = Child<GoddessQuestWindow>(giw, "goddessQuestWindow", false);
		gqw.grid = Child<UIGrid>(gqw, "grid", true);
		gqw.compWidgets = Buttons<UIWidget>(gqw, "questButton", 2);
		Wire(gqw.compWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, gqw, "OnQuest");
		// The level-up window a finished quest opens lights the inform window's next ability.
		giw.goddessLevelUpWindow = Child<GoddessLevelUpWindow>(giw, "goddessLevelUpWindow", false);
		giw.goddessLevelUpWindow.goddessInformWindow = giw;

		// The character screen's class tabs and icon list; the character inform window's rows.
		CharacWindow cw = lm.scene_Charac = Child<CharacWindow>(lm, "scene_Charac", false);
		cw.taps = Children<UIToggle>(cw, "tap", GameServer.Account.Jobs, true);
		foreach (UIToggle tap in cw.taps) { tap.gameObject.AddComponent<MyUIButtonAction>(); Child<UILabel>(tap, "label", true); }
		// The class's illustration, whose material takes the picture a tab loads.
		cw.classIllerSprite = Child<MySprite>(cw, "classIllerSprite", true);
		cw.classIllerSprite.atlas = Child<UIAtlas>(cw, "classIllerAtlas", true);
		cw.classIllerSprite.atlas.spriteMaterial = new Material((Shader)null);
		cw.classIllerSprite.atlas.spriteList.Add(new UISpriteData { name = "classIller", width = 400, height = 600 });
		cw.classIllerSprite.spriteName = "classIller";
		cw.classIllerSprite.gameObject.AddComponent<SetRenderQueue>();
		// The class's equipped weapon.
		cw.classInform = Child<ClassInform>(cw, "classInform", true);
		cw.udp2 = Child<UIDraggablePanel2>(cw, "udp2", true);
		cw.udp2.TemplatePrefab = UnityPlayer.Prefab("characIcon", typeof(CharacIconItem), typeof(BoolID));
		cw.udp2.gridObj = Child<UIGrid>(cw.udp2, "grid", true).gameObject;
		cw.characRankUpInformWindow = Child<CharacRankUpInformWindow>(cw, "characRankUpInformWindow", false);
		cw.characRankUpInformWindow.grades = Objects<Transform>(cw.characRankUpInformWindow, "grade", 7);
		cw.openedCharacWindow = Child<OpenedCharacWindow>(cw, "openedCharacWindow", false);
		cw.openedCharacWindow.grades = Children<Transform>(cw.openedCharacWindow, "grade", 7, true);
		// its exit button closes it, as a popup's does
		cw.openedCharacWindow.exitButton = Child<UIEventTrigger>(cw.openedCharacWindow, "exitButton", true);
		Wire(cw.openedCharacWindow.exitButton.onClick, receiver, "OnCloseParentObj", new EventDelegate.Parameter(cw.openedCharacWindow.exitButton.gameObject));
		CharacInformWindow ciw = lm.characInformWindow.GetComponent<CharacInformWindow>();
		ciw.character = Child<LobbyCharacSprite>(ciw, "character", true);
		ciw.character.gameObject.AddComponent<Character>();
		// and its attack, which the skills shown hook
		ciw.character.gameObject.AddComponent<Attack>();
		ciw.grades = Children<Transform>(ciw, "grade", 7, true);
		ciw.skillIcons = Children<UISprite>(ciw, "skillIcon", 4, true);
		ciw.tapObjs = Objects<Transform>(ciw, "tap", 3);
		ciw.evolveStrings = Children<UILabel>(ciw, "evolve", 5, true);
		ciw.statusLabels = Children<UILabel>(ciw, "status", 8, true);
		ciw.characBuyItem = Children<CharacBuyItem>(ciw, "buy", 2, false);
		for (int i = 0; i < 2; i++)
			Wired(ciw.characBuyItem[i].gameObject, ciw, "OnBuyCharacter", new EventDelegate.Parameter(i), new EventDelegate.Parameter { obj = ciw.characBuyItem[i], field = "characId" });
		ciw.plusIcon = Objects<Transform>(ciw, "plus", 4);
		ciw.composeMatIcons = Children<CharacIconItem>(ciw, "composeMat", 5, false);
		// The special exp stone's window: its preview (the new exp and the question) on the use
		// window the code shows and hides.
		SpecialExpStoneWindow sew = Child<SpecialExpStoneWindow>(ciw, "specialExpStoneWindow", true);
		sew.newExpLabel = LabelOn(sew, "useWindowObj", "newExpLabel", false, out sew.useWindowObj);
		sew.informLabel = Child<UILabel>(sew.useWindowObj.transform, "informLabel", true);

		// Each weapon's prefab carries the weapon itself and its bonuses (start/WeaponPrefabs.cs).
		RegisterWeapons();
		// The weapon icon with its click trigger, and the transcend effects by tier. The weapon
		// lists' icon in the scene has its click wired (the transcend window rewires it).
		Resources.RegisterPrefab("Lobby/Prefabs/Weapon/weaponIcon", g => { g.AddComponent<WeaponIconItem>(); g.AddComponent<UIEventTrigger>(); });
		for (int tier = 1; tier <= 3; tier++)
			PrefabWith<NGUIParticleSystem>("Lobby/Prefabs/Weapon/effect" + tier);
		WeaponWindow ww = lm.scene_Weapon = Child<WeaponWindow>(lm, "scene_Weapon", false);
		ww.udp2 = Child<UIDraggablePanel2>(ww, "udp2", true);
		ww.udp2.TemplatePrefab = Clicked<WeaponIconItem>("weaponIcon", receiver, "OnClickWeapon");
		ww.inventoryGrid = Child<UIGrid>(ww.udp2, "grid", true);
		ww.udp2.gridObj = ww.inventoryGrid.gameObject;
		// The weapon sets' buttons A and B under their node, where the weapon set ability adds C's.
		Transform setNode = (ww.setButtonNode = Child<Transform>(ww, "setButtonNode", true).gameObject).transform;
		ww.setButtons = new System.Collections.Generic.List<UISprite> { SetButton(Child<Transform>(setNode, "Button_Set_A", true), 0), SetButton(Child<Transform>(setNode, "Button_Set_B", true), 1) };
		Resources.RegisterPrefab("Lobby/Prefabs/Weapon/Button_Set_C", g => SetButton(g.transform, 2));
		// The normal mode's buttons (level-up, grade-up, sell, extraction, transcend), each opening its window.
		ww.normalModeButtonNode = Child<Transform>(ww, "normalModeButtonNode", true).gameObject;
		WiredButton(ww.normalModeButtonNode.transform, "levelUpButton", receiver, "OnShowLevelUpWeaponTap");
		WiredButton(ww.normalModeButtonNode.transform, "gradeUpButton", receiver, "OnShowGradeUpWeaponTap");
		WiredButton(ww.normalModeButtonNode.transform, "sellButton", receiver, "OnShowSellWeaponTap", new EventDelegate.Parameter(false));
		WiredButton(ww.normalModeButtonNode.transform, "extractionButton", receiver, "OnShowSellWeaponTap", new EventDelegate.Parameter(true));
		WiredButton(ww.normalModeButtonNode.transform, "transcendButton", receiver, "OnShowTranscendWeaponTap");
		// The sell mode's buttons beside them (sell or extract all of grade 1, of grade 2), each with
		// its label.
		ww.sellModeButtonNode = Child<Transform>(ww, "sellModeButtonNode", false).gameObject;
		ww.sellModeAllSell1Label = Child<UILabel>(WiredButton(ww.sellModeButtonNode.transform, "allSell1Button", receiver, "OnSellAllWeapons", new EventDelegate.Parameter(1)).transform, "label", true);
		ww.sellModeAllSell2Label = Child<UILabel>(WiredButton(ww.sellModeButtonNode.transform, "allSell2Button", receiver, "OnSellAllWeapons", new EventDelegate.Parameter(2)).transform, "label", true);
		// The weapon inform window: its grade sprites, change option window (four stat rows each
		// side), equip buttons (with the sell button) and five stat rows (stat, grade and condition
		// labels).
		ww.weaponInformWindow = Child<WeaponInformWindow>(ww, "weaponInformWindow", false);
		ww.weaponInformWindow.statLabels = new UILabel[5];
		ww.weaponInformWindow.gradeLabels = new UILabel[5];
		ww.weaponInformWindow.conditionLabels = new UILabel[5];
		ww.weaponInformWindow.totalGradeSprite = Children<UISprite>(ww.weaponInformWindow, "totalGrade", 2, true);
		ww.weaponInformWindow.changeOptionWindow = Child<ChangeWeaponOptionWindow>(ww.weaponInformWindow, "changeOptionWindow", false);
		ww.weaponInformWindow.changeOptionWindow.curStatItems = Children<WeaponStatItem>(ww.weaponInformWindow.changeOptionWindow, "cur", 4, true);
		ww.weaponInformWindow.changeOptionWindow.afterStatItems = Children<WeaponStatItem>(ww.weaponInformWindow.changeOptionWindow, "after", 4, true);
		// Its option change button, and on the equip item (equip, sell, extraction) another.
		ww.weaponInformWindow.ChangeOptionButton = WiredButton(ww.weaponInformWindow, "ChangeOptionButton", ww.weaponInformWindow, "ShowChangeOptionWindow");
		WeaponEquipButtonItem equip = ww.weaponInformWindow.weaponEquipButtonItem = Child<WeaponEquipButtonItem>(ww.weaponInformWindow, "weaponEquipButtonItem", true);
		equip.changeOptionObj = WiredButton(equip, "changeOptionButton", ww.weaponInformWindow, "ShowChangeOptionWindow");
		WiredButton(equip, "Button_Equip", receiver, "OnEquipInWeaponInform");
		WiredButton(equip, "Button_Sell", receiver, "OnOpenExtractionWindow", new EventDelegate.Parameter(false));
		equip.extractionButtonObj = WiredButton(equip, "Button_Extraction", receiver, "OnOpenExtractionWindow", new EventDelegate.Parameter(true));
		for (int i = 0; i < 5; i++)
		{
			Transform row = Child<Transform>(ww.weaponInformWindow, "stat" + i, true);
			ww.weaponInformWindow.statLabels[i] = Child<UILabel>(row, "stat", true);
			ww.weaponInformWindow.gradeLabels[i] = Child<UILabel>(row, "grade", true);
			ww.weaponInformWindow.conditionLabels[i] = Child<UILabel>(row, "condition", true);
		}
		ww.selectWeaponWindow = Child<SelectWeaponWindow>(ww, "selectWeaponWindow", true);
		ww.selectWeaponWindow.weaponIconItems = Children<WeaponIconItem>(ww.selectWeaponWindow, "slot", 8, true);
		// Each equip slot's click trigger, over its collider, calls OnClickLinkWeapon with the slot
		// and its index.
		for (int i = 0; i < 8; i++)
			Wired(ww.selectWeaponWindow.weaponIconItems[i].gameObject, receiver, "OnClickLinkWeapon", new EventDelegate.Parameter(ww.selectWeaponWindow.weaponIconItems[i]), new EventDelegate.Parameter(i));
		// The prompt an empty slot tapped shows, as the artifact screen's (it carries the same item).
		PrefabWith<ArtifactItem>("Lobby/Prefabs/plzChoiceWeaponRight");
		ww.levelUpWeaponWindow = Child<LevelUpWeaponWindow>(ww, "levelUpWeaponWindow", false);
		// Its exit button (which back clicks) ends level-up mode, as the sell window's (below); so do
		// the grade-up and transcend windows'.
		ww.levelUpWeaponWindow.exitButton = WiredButton(ww.levelUpWeaponWindow, "exitButton", receiver, "OnShutDownLevelUpWeaponTap").GetComponent<UIEventTrigger>();
		ww.levelUpWeaponWindow.levelUpMatObjs = Objects<WeaponIconItem>(ww.levelUpWeaponWindow, "mat", WeaponLobby.MAX_MAT_INDEX);
		ww.levelUpWeaponWindow.showWeaponItem = ShownItem(ww.levelUpWeaponWindow, "showWeaponItem");
		ww.levelUpWeaponWindow.udp2 = WeaponList(ww.levelUpWeaponWindow, ww.udp2.TemplatePrefab, out ww.levelUpWeaponWindow.grid, out ww.levelUpWeaponWindow.informStrObj);
		ww.levelUpWeaponWindow.levelUpButtonWidgets = Buttons<UIWidget>(ww.levelUpWeaponWindow, "levelUpButton", 2);
		Wire(ww.levelUpWeaponWindow.levelUpButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, receiver, "OnClickLevelUpWeapon");
		// The grade-up window: its list, informing text, the two recipes it can show (result and
		// three materials each) and its button.
		GradeUpWeaponWindow guw = ww.gradeUpWeaponWindow = Child<GradeUpWeaponWindow>(ww, "gradeUpWeaponWindow", false);
		guw.exitButton = WiredButton(guw, "exitButton", receiver, "OnShutDownGradeUpWeaponTap").GetComponent<UIEventTrigger>();
		guw.udp2 = WeaponList(guw, ww.udp2.TemplatePrefab, out guw.grid, out guw.informStrObj);
		guw.showWeaponItem = ShownItem(guw, "showWeaponItem");
		guw.showCanComposeWeaponItems = Children<ShowCanComposeWeaponItem>(guw, "recipe", 2, true);
		foreach (ShowCanComposeWeaponItem recipe in guw.showCanComposeWeaponItems)
		{
			recipe.resultItem = Child<WeaponIconItem>(recipe, "resultItem", true);
			recipe.mats = Children<WeaponUpgradeMatIcon>(recipe, "mat", 3, true);
		}
		guw.gradeupButtonWidgets = Buttons<UIWidget>(guw, "gradeupButton", 2);
		Wire(guw.gradeupButtonWidgets[0].transform.parent.gameObject.AddComponent<UIEventTrigger>().onClick, receiver, "OnRealGradeUpWeapon", new EventDelegate.Parameter { obj = guw, field = "enabledComposeIdx" });
		ww.weaponGradeupAnimation = Child<WeaponGradeUpAnimation>(ww, "weaponGradeupAnimation", false);
		ww.weaponGradeupAnimation.matWeaponSprites = Children<UISprite>(ww.weaponGradeupAnimation, "mat", 3, true);
		ww.sellWeaponWindow = Child<SellWeaponWindow>(ww, "sellWeaponWindow", false);
		// Its exit button (which back clicks) ends sell mode: the normal mode's buttons and the equip
		// slots come back.
		ww.sellWeaponWindow.exitButton = WiredButton(ww.sellWeaponWindow, "exitButton", receiver, "OnShutDownSellWeaponTap").GetComponent<UIEventTrigger>();
		ww.sellWeaponWindow.sellMatObjs = Objects<WeaponIconItem>(ww.sellWeaponWindow, "mat", 9);
		// Each slot of it and of the level-up window (shown with a weapon chosen) a click trigger over
		// its collider calling OnClickLinkWeapon with itself and -1, as the code takes one back off.
		foreach (GameObject mat in System.Linq.Enumerable.Concat(ww.levelUpWeaponWindow.levelUpMatObjs, ww.sellWeaponWindow.sellMatObjs))
			Wired(mat, receiver, "OnClickLinkWeapon", new EventDelegate.Parameter(mat.GetComponent<WeaponIconItem>()), new EventDelegate.Parameter(-1));
		// The sell button's background and resource icon, its price (the window's price label) and
		// its text.
		Transform sell = WiredButton(ww.sellWeaponWindow, "sellButton", receiver, "OnWeaponSell").transform;
		ww.sellWeaponWindow.sellButtonWidgets = new UIWidget[] { Child<UISprite>(sell, "bg", true), Child<UISprite>(sell, "icon", true),
			ww.sellWeaponWindow.priceLabel = Child<UILabel>(sell, "price", true), Child<UILabel>(sell, "label", true) };
		// The transcend window: its list of weapons and its informing text.
		TranscendWeaponWindow tw = ww.transcendWindow = Child<TranscendWeaponWindow>(ww, "transcendWindow", false);
		tw.exitButton = WiredButton(tw, "exitButton", receiver, "OnShutdownTranscendWeaponTap").GetComponent<UIEventTrigger>();
		tw.udp2 = WeaponList(tw, ww.udp2.TemplatePrefab, out tw.grid, out tw.informStrObj);
		// Its base weapon, material weapon and the transcend's benefit.
		tw.baseWeaponItem = ShownItem(tw, "baseWeaponItem");
		tw.matWeaponIconItem = Child<WeaponIconItem>(tw, "matWeaponIconItem", true);
		tw.benefitItem = Child<TranscendBenefitItem>(tw, "benefitItem", true);
		// Its transcend button, dimmed and its collider off until a base and a material are chosen.
		tw.transcendButtonItem = Child<ActiveButtonItem>(tw, "transcendButtonItem", true);
		tw.transcendButtonItem.collider = tw.transcendButtonItem.gameObject.AddComponent<BoxCollider>();
		Wire(tw.transcendButtonItem.gameObject.AddComponent<UIEventTrigger>().onClick, tw, "OnLetsDescend");
	}

	// A list's row template carrying T, whose click trigger calls the receiver's method with it.
	static GameObject Clicked<T>(string name, LobbyEventReciever receiver, string method) where T : Component
	{
		GameObject row = UnityPlayer.Prefab(name, typeof(T), typeof(UIEventTrigger));
		Wire(row.GetComponent<UIEventTrigger>().onClick, receiver, method, new EventDelegate.Parameter(row.GetComponent<T>()));
		return row;
	}

	// A button under parent as its prefab holds it: its collider, and its trigger calling target's
	// method with these arguments.
	static GameObject WiredButton(Component parent, string name, MonoBehaviour target, string method, params EventDelegate.Parameter[] args)
	{
		return Wired(Child<Transform>(parent, name, true).gameObject, target, method, args);
	}

	// An object made a button, as WiredButton's.
	static GameObject Wired(GameObject button, MonoBehaviour target, string method, params EventDelegate.Parameter[] args)
	{
		button.AddComponent<BoxCollider>();
		Wire(button.AddComponent<UIEventTrigger>().onClick, target, method, args);
		return button;
	}

	// A weapon set's button: its collider, its trigger choosing set i, and its bg sprite, the one the
	// code marks "_P" while the set is chosen.
	static UISprite SetButton(Component button, int i)
	{
		return Child<UISprite>(Wired(button.gameObject, lobbyReceiver, "OnChangeWeaponSet", new EventDelegate.Parameter(i)).transform, "bg", true);
	}

	// A window's plus and minus buttons under parent, each stepping the count while pressed (a press
	// trigger starts the steps, a release one stops them).
	static void PlusMinusButtons(Component parent, MonoBehaviour window)
	{
		foreach (bool plus in new[] { true, false })
		{
			UIEventTrigger step = Child<BoxCollider>(parent, plus ? "plusButton" : "minusButton", true).gameObject.AddComponent<UIEventTrigger>();
			Wire(step.onPress, window, "OnPressPlusMinusBtn", new EventDelegate.Parameter(plus));
			Wire(step.onRelease, window, "OnReleasePlusMinusBtn", new EventDelegate.Parameter(plus));
		}
	}

	// A weapon or artifact window's list of its screen's icons in a grid, and its informing text.
	static UIDraggablePanel2 WeaponList(Component window, GameObject template, out UIGrid grid, out GameObject informStrObj)
	{
		UIDraggablePanel2 udp2 = Child<UIDraggablePanel2>(window, "udp2", true);
		udp2.TemplatePrefab = template;
		grid = Child<UIGrid>(udp2, "grid", true);
		udp2.gridObj = grid.gameObject;
		informStrObj = Child<UILabel>(window, "informStr", false).gameObject;
		return udp2;
	}

	// The artifact level-up or grade-up window's list, informing text (shown for a while), two
	// slots, button and the artifact it shows.
	static UIDraggablePanel2 ArtifactList(Component window, GameObject icon, string button, out UIGrid grid, out GameObject informStrObj,
		out ArtifactItem[] slots, out UIWidget[] buttonWidgets, out ShowWeaponItem shown)
	{
		UIDraggablePanel2 udp2 = WeaponList(window, icon, out grid, out informStrObj);
		informStrObj.AddComponent<Timer>();
		slots = Children<ArtifactItem>(window, "slot", 2, true);
		buttonWidgets = Buttons<UIWidget>(window, button, 2);
		shown = ShownItem(window, "showArtifactItem");
		return udp2;
	}

	// The weapon or artifact a window shows, with its grade stars.
	static ShowWeaponItem ShownItem(Component window, string name)
	{
		ShowWeaponItem item = Child<ShowWeaponItem>(window, name, true);
		item.grades = Objects<UISprite>(item, "grade", 7);
		return item;
	}

	// A label on an object of its own (a badge, a mark, a button) that the code shows and hides.
	static UILabel LabelOn(Component parent, string name, string label, bool active, out GameObject obj)
	{
		obj = Child<Transform>(parent, name, active).gameObject;
		return Child<UILabel>(obj.transform, label, true);
	}

	// A window's tab: a toggle of the group, over its image and label, whose change calls the
	// window's method with its state, its index and itself.
	static UIToggle Tab(MonoBehaviour window, string name, int i, int group, string method)
	{
		UIToggle tab = Child<UIToggle>(window, name + i, true);
		tab.group = group;
		Wire(tab.onChange, window, method, new EventDelegate.Parameter { obj = tab, field = "value" }, new EventDelegate.Parameter(i), new EventDelegate.Parameter(tab.transform));
		Child<UISprite>(tab, "image", true);
		Child<UILabel>(tab, "label", true);
		return tab;
	}

	static T[] Children<T>(Component parent, string name, int count, bool active) where T : Component
	{
		T[] arr = new T[count];
		for (int i = 0; i < count; i++) arr[i] = Child<T>(parent, name + i, active);
		return arr;
	}

	static GameObject[] Objects<T>(Component parent, string name, int count) where T : Component
	{
		GameObject[] arr = new GameObject[count];
		for (int i = 0; i < count; i++) arr[i] = Child<T>(parent, name + i, false).gameObject;
		return arr;
	}

	// A button (an object with a collider) holding count widgets.
	static T[] Buttons<T>(Component parent, string name, int count) where T : Component
	{
		return Children<T>(Child<BoxCollider>(parent, name, true), "widget", count, true);
	}

	// An inspector MySecurityInt as Unity's deserializer makes one: without its constructor (which
	// needs the GameManager running), so with a zero seed.
	static MySecurityInt Inspector(int value)
	{
		MySecurityInt m = (MySecurityInt)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MySecurityInt));
		m.Value = value;
		return m;
	}
	// items: end
}
