// What each scene of the game holds, as Unity's scene files would: the root objects with their
// manager components and the inspector values that are data (server addresses pointed at this
// machine). Layout and art fields are left to the engine stand-in's blank placeholders.
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	public GameServer.StandInServer server;
	public ChatServer.StandInChatServer chat;
	public int chatPort;

	// Starts the server stand-ins on free ports of 127.0.0.1, registers the scenes and loads Title.
	// The setting GAME_CHAT_PORT points the game at another start's chat server on this machine
	// (its gate port) instead of starting one.
	public static GameStart Launch(bool returningPlayer)
	{
		GameStart start = new GameStart();
		start.server = new GameServer.StandInServer(FreePort(), "0123456789abcdef", returningPlayer).Start();
		string shared = Environment.GetEnvironmentVariable("GAME_CHAT_PORT");
		if (string.IsNullOrEmpty(shared))
		{
			start.chat = new ChatServer.StandInChatServer(0, 0);
			start.chat.Start();
			start.chatPort = start.chat.GatePort;
		}
		else start.chatPort = int.Parse(shared);
		start.Register();
		OpenTitle();
		return start;
	}

	public void Stop()
	{
		server.Stop();
		if (chat != null) chat.Stop();
	}

	// The player closing the app: the phone pauses it first (where the game saves a run), then
	// OnApplicationQuit and every object destroyed.
	public static void Close()
	{
		UnityPlayer.Pause(true);
		Application.Quit();
		UnityPlayer.Run(0f);
	}

	// The app started again after it was closed: a fresh engine from Title, with the PlayerPrefs
	// file and the server stand-ins (and their account) kept.
	public void Relaunch()
	{
		UnityPlayer.Reset();
		OpenTitle();
		UnityPlayer.Frame();
	}

	// A new process opens Title: no tutorial's click filter yet, and Title named through the game's
	// scene tracker, as a fresh process names it.
	static void OpenTitle()
	{
		UIEventTrigger.clickAction = null;
		TaldaNix.TaldaNixManager.LoadScene("Title");
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static T Root<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// A scene object under parent carrying T, active or not as the scene keeps it.
	static T Child<T>(Component parent, string name, bool active) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.SetActive(active);
		return g.AddComponent<T>();
	}

	// A camera as the scenes hold each: the viewport rect it has on a 16:9 screen kept
	// (CamViewportRect), which the letterboxing fits to other screens (GameManager.SetResolution).
	static Camera Viewport(Camera cam)
	{
		cam.gameObject.AddComponent<CamViewportRect>().viewportRect = cam.rect;
		return cam;
	}

	// An atlas array with a slot for every index that the atlas lookup gives for ids 0 to 999.
	static UIAtlas[] AtlasSlots(Func<int, int> index)
	{
		int max = 0;
		for (int id = 0; id < 1000; id++) max = Math.Max(max, index(id));
		return new UIAtlas[max + 1];
	}

	public void Register()
	{
		string url = server.Url;
		PvpServerManager.gatePort = chatPort;
		// A label or a text field that a field names stands on its window, shown with it: the code
		// hides one by its own object.
		foreach (Type t in new[] { typeof(UILabel), typeof(UIInput) }) UnityPlayer.PlaceholderContent(t, g => g.SetActive(true));
		// every camera the scenes hold keeps its viewport rect, those their scripts name too
		UnityPlayer.PlaceholderContent(typeof(Camera), g => Viewport(g.GetComponent<Camera>()));

		SceneManager.RegisterScene("Title", () =>
		{
			GameManager gm = Root<GameManager>();
			gm.cdnURL = url;
			gm.newLoginURL = url + "game";
			gm.newGameURL = url + "game";
			gm.bannerURL = url + "banner/";
			gm.logServerURL = url;
			gm.webviewURL = url + "webview";
			gm.chatURL = "127.0.0.1";
			gm.chatPort = (ushort)chatPort;
			gm.iv = server.iv;
			gm.BlackScissor = Viewport(UnityPlayer.Prefab("BlackScissor", typeof(Camera)).GetComponent<Camera>()).gameObject;
			gm.characAtlas = AtlasSlots(gm.GetCharacAtlasIdx);
			gm.monsterAtlas = AtlasSlots(gm.GetMonsterAtlasIdx);
			gm.weaponAtlas = AtlasSlots(gm.GetWeaponAtlasIdx);
			gm.characIconAtlas = new UIAtlas[(int)GameManager.CharacterType.Empty + 1];
			gm.skillIconAtlas = AtlasSlots(id => id / 81);
			gm.magicAtlas = new UIAtlas[1];
			gm.buffAtlas = new UIAtlas[10];
			ConnectServer cs = Root<ConnectServer>();
			cs.confirmNetwork = Child<NetworkInform>(cs, "confirmNetwork", false).gameObject;
			cs.showConnecting = Child<ShowConnectingItem>(cs, "showConnecting", true);
			cs.showConnecting_NoBlack = Child<ShowConnectingItem>(cs, "showConnecting_NoBlack", true);
			Root<LobbyManager>();
			TitleEventReceiver title = Root<TitleEventReceiver>();
			AccessTermsWindow terms = Child<AccessTermsWindow>(title, "accessTermsWindow", false);
			title.accessTermsWindowObj = terms.gameObject;
			// Its start button, off until both terms are ticked (OnCheck turns its collider on).
			terms.collider = Child<BoxCollider>(terms, "startButton", true);
			terms.collider.enabled = false;
			Wire(terms.collider.gameObject.AddComponent<UIEventTrigger>().onClick, terms, "OnStart");
			title.parentTf = Child<Transform>(title, "parentTf", true);
			// "Touch to start", on the title the intro hides: hidden until loading ends (the code
			// shows it), then a tap starts.
			title.titleObj = Child<Transform>(title, "titleObj", true).gameObject;
			title.plzTouchObj = WiredButton(title.titleObj.transform, "plzTouchObj", title, "OnStart");
			title.plzTouchObj.SetActive(false);
			terms.gameObject.AddComponent<CoverTouch>().touch = title.plzTouchObj.GetComponent<Collider>();
			// The update window's skip button, hidden for a compulsory update.
			title.gotoPlayStoreWindow = Child<GoToPlaystoreWindow>(title, "gotoPlayStoreWindow", false);
			title.gotoPlayStoreWindow.skipButton = WiredButton(title.gotoPlayStoreWindow, "skipButton", title, "OnSkipUpdate");
			// items: the weapon and artifact tables kept in the inspector (exp and price per level,
			// value per grade, percents), plainest working values; the prices are the server's.
			WeaponDataManager wdm = Root<WeaponDataManager>();
			wdm.needExp = GameServer.Account.WeaponNeedExp; wdm.price = GameServer.Account.WeaponLevelPrice; wdm.weaponValue = GameServer.Account.WeaponValue;
			wdm.powderValue = GameServer.Account.PowderValue; wdm.gradeUpPrices = GameServer.Account.WeaponGradeUpPrices;
			wdm.fcExpPercent = Inspector(GameServer.Account.FcExpPercent); wdm.sellPercent = Inspector(GameServer.Account.SellPercent); wdm.powderPercent = Inspector(GameServer.Account.PowderPercent);
			MagicDataManager mdm = Root<MagicDataManager>();
			mdm.powderValue = GameServer.Account.PowderValue; mdm.powderPercent = Inspector(GameServer.Account.PowderPercent);
			Root<AbillityManager>();
			Root<InventoryDataManager>();
		});
		RegisterLoading("ToLobby", "Lobby");
		RegisterLoading("ToPlay", "Play");
		RegisterLoading("ToResult", "Result");
		RegisterLobby();
		RegisterPlay();
		RegisterResult();
	}

	// The terms window, a popup over the title, takes the touch while it shows.
	class CoverTouch : MonoBehaviour
	{
		public Collider touch;
		void OnEnable() { touch.enabled = false; }
		void OnDisable() { touch.enabled = true; }
	}

	static void RegisterLoading(string name, string next)
	{
		SceneManager.RegisterScene(name, () =>
		{
			LoadScene ls = Root<LoadScene>();
			ls.sceneName = next;
			// The loading picture's sprite draws from an atlas whose material takes the picture.
			ls.loadingIllerSprite = Child<UISprite>(ls, "loadingIllerSprite", true);
			ls.loadingIllerSprite.atlas = Child<UIAtlas>(ls, "loadingIllerAtlas", true);
			ls.loadingIllerSprite.atlas.spriteMaterial = new Material((Shader)null);
			Root<LoadingManager>();
		});
	}
}
