// Stand-in for the Unity player's loop (UnityEngine): keeps every live object, sends the script
// messages, runs frames of a fixed 1/60 s (scaled by Time.timeScale for game time): FixedUpdate,
// Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, destroys, scene switch.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class UnityPlayer
	{
		const float Step = 1f / 60f;

		// Set by Application.Quit; Run and RunUntil stop when it is set.
		public static bool quit;

		internal static int frameIndex, fixedIndex;
		internal static int mainThread;    // the thread running the frames
		static double gameClock, unscaledClock, fixedClock;
		// The unscaled time of every frame since the process started, which Reset keeps (the server
		// stand-in's clock runs with it).
		internal static double processClock;

		// An exception that a thread of the game's own leaves unhandled is logged and ends that
		// thread only, as the player does (p_RunManager starts a dead worker again).
		static UnityPlayer()
		{
			System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });
		}
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Task> requests = new List<Task>();
		static bool building, quitSent;
		static List<GameObject> built;

		// One frame.
		public static void Frame()
		{
			mainThread = Environment.CurrentManagedThreadId;
			WaitForRequests();
			unscaledClock += Step;
			processClock += Step;
			gameClock += Step * Time.timeScale;
			Time.unscaledDeltaTime = Step;
			Time.unscaledTime = (float)unscaledClock;
			float dt = Step * Time.timeScale;

			RunStarts();
			while (fixedClock + Step <= gameClock + 1e-9)
			{
				fixedClock += Step;
				fixedIndex++;
				Time.time = (float)fixedClock;
				Time.deltaTime = Step;
				Broadcast("FixedUpdate");
				CoroutineRunner.Resume(CoroutineRunner.Fixed);
			}
			Time.time = (float)gameClock;
			Time.deltaTime = dt;

			RunStarts();
			Broadcast("Update");
			CoroutineRunner.RunInvokes();
			CoroutineRunner.Resume(CoroutineRunner.Update);
			Broadcast("LateUpdate");
			CoroutineRunner.Resume(CoroutineRunner.EndOfFrame);
			DestroyPending();
			SceneManagement.SceneManager.SwitchIfPending();
			SendQuit();
			frameIndex++;
		}

		// After Application.Quit: OnApplicationQuit to every active script, once, then every object
		// destroyed (OnDisable, OnDestroy).
		static void SendQuit()
		{
			if (!quit || quitSent) return;
			quitSent = true;
			foreach (MonoBehaviour mb in ActiveBehaviours()) ScriptMessages.Send(mb, "OnApplicationQuit");
			DestroySceneObjects(true);
		}

		// The device pausing or resuming the game: OnApplicationPause(paused) to every active script.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (!mb.destroyed) ScriptMessages.Send(mb, "OnApplicationPause", paused);
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) list.Add(mb);
			return list;
		}

		// Runs frames until that much unscaled time has passed (or Application.Quit).
		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime + Step / 2 < end && !quit) Frame();
			SendQuit();
		}

		// Runs frames until done() is true (checked before each frame) or maxSeconds of unscaled
		// time have passed; returns whether done became true.
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (true)
			{
				if (done()) return true;
				if (quit || Time.unscaledTime + Step / 2 >= end) { SendQuit(); return false; }
				Frame();
			}
		}

		// Destroys every object (OnDisable, OnDestroy, as a scene unload does; what those make is
		// dropped without messages), forgets coroutines, Invoke calls, timers, the active scene and
		// its event handlers, loaded resources and cached preferences.
		public static void Reset()
		{
			DestroySceneObjects(true);
			foreach (GameObject g in objects.ToArray()) MarkDestroyed(g);
			lock (objects) objects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			lock (requests) requests.Clear();
			building = false;
			built = null;
			CoroutineRunner.Reset();
			SceneManagement.SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Time.Reset();
			frameIndex = fixedIndex = 0;
			gameClock = unscaledClock = fixedClock = 0;
			quit = quitSent = false;
			mainThread = Environment.CurrentManagedThreadId;
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
		}

		// While an HTTP request is in flight a frame waits up to its own length in real time, so
		// game time does not run ahead of the network.
		internal static void TrackRequest(Task t)
		{
			lock (requests) requests.Add(t);
		}

		static void WaitForRequests()
		{
			Task[] pending;
			lock (requests)
			{
				requests.RemoveAll(t => t.IsCompleted);
				pending = requests.ToArray();
			}
			if (pending.Length > 0) Task.WaitAny(pending, 17);
		}

		internal static void Register(GameObject g)
		{
			lock (objects) objects.Add(g);
			if (building) built.Add(g);
		}

		internal static void Unregister(GameObject g)
		{
			lock (objects) objects.Remove(g);
			if (built != null) built.Remove(g);
		}

		internal static List<GameObject> AllGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			lock (objects) foreach (GameObject g in objects) if (!g.destroyed) list.Add(g);
			return list;
		}

		// Objects of that type on active GameObjects (as FindObjectOfType sees them), or on all. The
		// lists are read and changed under their locks: a socket thread's handler may look up too.
		internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive = false)
		{
			foreach (GameObject g in AllGameObjects())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				Component[] components;
				lock (g.components) components = g.components.ToArray();
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// What a placeholder carrying this script holds besides it (children, inspector values), as
		// the prefab that a scene's nested copies of it come from would; kept by Reset.
		public static void PlaceholderContent(Type component, Action<GameObject> build)
		{
			ObjectCopier.contents[component] = build;
		}

		// A prefab asset as the editor would keep one (for inspector fields a scene builder sets):
		// in no scene, gets no messages; its scripts' null inspector references get placeholders;
		// Instantiate makes live copies.
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject g = new GameObject(name, true);
			if (components != null)
				foreach (Type t in components) g.AddComponent(t);
			ObjectCopier.FillPlaceholders(g);
			return g;
		}

		// ---- components and messages ----

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
				return null;
			}
			if (type == typeof(Transform)) return g.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.type != null && !rc.type.IsAbstract && g.GetComponent(rc.type) == null)
					AddComponent(g, rc.type);
			Component c = NewComponent(type);
			c.go = g;
			lock (g.components) g.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Add(mb);
				if (!building && g.activeInHierarchy)
				{
					Awake(mb);
					if (mb.enabled && !mb.destroyed && g.activeInHierarchy) SendEnable(mb);
				}
			}
			return c;
		}

		internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

		// A script without a parameterless constructor (only one taking values) is made as the
		// engine makes scripts: allocated, then its nearest base class's constructor run.
		internal static Component NewComponent(Type type)
		{
			const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Type b = type.BaseType;
			while (b.GetConstructor(any, null, Type.EmptyTypes, null) == null) b = b.BaseType;
			b.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
			return (Component)c;
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			ScriptMessages.Send(mb, "Awake");
		}

		internal static void SendEnable(MonoBehaviour mb)
		{
			if (mb.onEnabled) return;
			mb.onEnabled = true;
			ScriptMessages.Send(mb, "OnEnable");
		}

		internal static void SendDisable(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			ScriptMessages.Send(mb, "OnDisable");
		}

		// Awake and OnEnable for what became active under g.
		internal static void ActivateTree(GameObject g)
		{
			if (building || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (!mb.awoken) Awake(mb);
				if (mb.enabled && !mb.destroyed && g.activeInHierarchy) SendEnable(mb);
			}
			foreach (Transform t in g.transform.children.ToArray())
				ActivateTree(t.gameObject);
		}

		// OnDisable (and coroutines stopped) for what is active under g, before it goes inactive.
		internal static void DeactivateTree(GameObject g)
		{
			if (!g.activeSelf || g.destroyed) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				SendDisable(mb);
				CoroutineRunner.StopAll(mb);
			}
			foreach (Transform t in g.transform.children.ToArray())
				DeactivateTree(t.gameObject);
		}

		internal static void DeactivateTreeIfBecomesInactive(GameObject g, Transform newParent)
		{
			if (newParent != null && !newParent.gameObject.activeInHierarchy) DeactivateTree(g);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				ScriptMessages.Send(mb, "Start");
			}
		}

		static void Broadcast(string message)
		{
			behaviours.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				if (ScriptMessages.Has(mb, message)) ScriptMessages.Send(mb, message);
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object o)
		{
			if (!toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) { DestroyGameObject(g); return; }
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (o is Component c)
			{
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
				c.destroyed = true;
				if (c.gameObject != null) lock (c.gameObject.components) c.gameObject.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyBehaviour(MonoBehaviour mb)
		{
			if (mb.gameObject.activeInHierarchy) SendDisable(mb);
			CoroutineRunner.StopAll(mb);
			if (mb.awoken) ScriptMessages.Send(mb, "OnDestroy");
			mb.destroyed = true;
		}

		static void DestroyGameObject(GameObject g)
		{
			if (g.activeInHierarchy) DeactivateTree(g);
			DestroyTree(g);
			Transform p = g.transform.parent;
			if (p != null) p.children.Remove(g.transform);
		}

		static void DestroyTree(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed) DestroyBehaviour(mb);
				c.destroyed = true;
			}
			g.destroyed = true;
			lock (objects) objects.Remove(g);
			foreach (Transform t in g.transform.children.ToArray())
				DestroyTree(t.gameObject);
		}

		// ---- scenes ----

		// Destroys the root objects not kept by DontDestroyOnLoad (all: those too): every one's
		// OnDisable first, then their OnDestroy, as Unity unloads a scene.
		internal static void DestroySceneObjects(bool all = false)
		{
			List<GameObject> roots = AllGameObjects().FindAll(g => g.transform.parent == null && (all || !g.keepOnLoad));
			foreach (GameObject g in roots) DeactivateTree(g);
			foreach (GameObject g in roots) DestroyNow(g);
		}

		// Runs a scene's builder with Awake/OnEnable held back, gives the null inspector references
		// of the built components blank placeholders, then sends Awake and OnEnable.
		internal static void BuildScene(Action build)
		{
			building = true;
			built = new List<GameObject>();
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			List<GameObject> made = built;
			building = false;
			built = null;
			foreach (GameObject g in made)
				if (!g.destroyed) ObjectCopier.FillPlaceholders(g);
			foreach (GameObject g in made)
				if (!g.destroyed && g.transform.parent == null) ActivateTree(g);
			// objects parented under kept objects during the build
			foreach (GameObject g in made)
				if (!g.destroyed && g.transform.parent != null && !made.Contains(g.transform.parent.gameObject)) ActivateTree(g);
		}
	}
}
