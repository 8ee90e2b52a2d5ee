// The start: plays Unity's part. It starts the server stand-ins, loads the Title scene and reads
// typed commands, one a line, as a person's taps on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const string Usage = "commands: tap <Object> <Method> [args...] | type <Object> <text> | list <Component> | touch <point> | drag <point> <point> | wait <seconds> | show | quit | restart"
		+ " (Object: a live component's type, Type#n for the n-th as list numbers them; self: the tapped one; point: x y in screen pixels or an Object)";

	public static void Main(string[] args)
	{
		// A PvP build: a stage started from the lobby is a match against another start.
		DefineManager.IsPvp = args.Contains("--pvp");
		GameStart start = GameStart.Launch(args.Contains("--returning"));
		Console.WriteLine("chat server: 127.0.0.1:" + start.chatPort);
		Console.WriteLine(Usage);
		string line;
		while (!UnityPlayer.quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			// type's text (after its object) goes in as typed, spaces kept
			if (words[0] == "type") words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words[0] == "quit") break;
			if (words[0] == "restart" && words.Length == 1)
			{
				GameStart.Close();
				start.Relaunch();
			}
			else if (!Run(words)) Console.WriteLine(Usage);
		}
		GameStart.Close();
		start.Stop();
	}

	// One command; false when it is unknown or malformed (nothing changes then).
	public static bool Run(string[] words)
	{
		float seconds;
		switch (words[0])
		{
			case "wait":
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return false;
				// In PvP the other player runs on the clock: frames keep its pace.
				System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
				float from = Time.unscaledTime;
				UnityPlayer.RunUntil(() => { while (DefineManager.IsPvp && clock.Elapsed.TotalSeconds < Time.unscaledTime - from) Thread.Sleep(1); return false; }, seconds);
				return true;
			case "show":
				if (words.Length != 1) return false;
				Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
				foreach (UILabel label in Resources.FindObjectsOfTypeAll(typeof(UILabel)))
					if (Shown(label, label.text)) Console.WriteLine("  " + label.name + ": " + label.text);
				// Play draws its numbers and some texts as sprites (active ones show).
				foreach (NumberSprite number in UnityEngine.Object.FindObjectsOfType(typeof(NumberSprite)))
					Console.WriteLine("  " + number.name + ": " + number.curNumber);
				foreach (MyDynamicStringSprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(MyDynamicStringSprite)))
					if (!string.IsNullOrEmpty(sprite.text)) Console.WriteLine("  " + sprite.name + ": " + sprite.text);
				// An open web view's page, the page last opened in the browser, the sliders' values.
				foreach (WebViewObject view in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
					if (view.visibility) Console.WriteLine("  " + view.name + ": " + view.url);
				if (Application.openedURL != null) Console.WriteLine("  OpenURL: " + Application.openedURL);
				foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType(typeof(UISlider)))
					Console.WriteLine("  " + slider.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
				return true;
			case "list":
				Type type = words.Length == 2 ? ComponentType(words[1]) : null;
				if (type == null) return false;
				Component[] live = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToArray();
				for (int i = 0; i < live.Length; i++)
					Console.WriteLine("  " + type.Name + "#" + (i + 1) + " " + live[i].name + (Camera.main == null ? "" : " at " + ScreenPoint(live[i])) + ": " + string.Join(" | ",
						live[i].GetComponentsInChildren<UILabel>(true).Where(l => Shown(l, l.text)).Select(l => l.text)));
				return true;
			case "type":
				// The keyboard puts the line (spaces kept) into the object's text field on the screen.
				UIInput input = words.Length >= 3 && Live(words[1]) != null ? Live(words[1]).GetComponentsInChildren<UIInput>(true).FirstOrDefault(i => Shown(i, "-")) : null;
				if (input == null) return false;
				input.value = string.Join(" ", words.Skip(2));
				UnityPlayer.Frame();
				return true;
			case "touch":
			case "drag":
				// A finger lands on the first point (and slides to the second), then lifts.
				Vector2[] points = Points(words.Skip(1).ToArray());
				if (points == null || points.Length != (words[0] == "touch" ? 1 : 2)) return false;
				Input.SetTouch(points[0]);
				UnityPlayer.Frame();
				for (int i = 1; points.Length == 2 && i <= 10; i++)
				{
					Input.SetTouch(points[0] + (points[1] - points[0]) * (i / 10f));
					UnityPlayer.Frame();
				}
				Input.SetTouch(null);
				UnityPlayer.Frame();
				return true;
			case "tap":
				Component target = words.Length >= 3 ? Live(words[1]) : null;
				return target != null && Tap(target, words[2], words.Skip(3).ToArray());
		}
		return false;
	}

	// A text shows when it has one and its widget is enabled on an object active in the hierarchy.
	static bool Shown(Behaviour c, string text)
	{
		return !string.IsNullOrEmpty(text) && c.isActiveAndEnabled;
	}

	static Type ComponentType(string name)
	{
		return typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
	}

	// The live component a word names: Type (the first) or Type#n (the n-th, from 1).
	static Component Live(string word)
	{
		string[] parts = word.Split('#');
		Type type = ComponentType(parts[0]);
		int n = 1;
		if (type == null || parts.Length > 2 || parts.Length == 2 && !int.TryParse(parts[1], out n)) return null;
		UnityEngine.Object[] live = UnityEngine.Object.FindObjectsOfType(type);
		return n >= 1 && n <= live.Length ? (Component)live[n - 1] : null;
	}

	// Screen points (pixels from the bottom left), each given as x y or as a live object: where the
	// main camera shows it.
	static Vector2[] Points(string[] words)
	{
		List<Vector2> points = new List<Vector2>();
		for (int i = 0; i < words.Length; i++)
		{
			float x, y;
			Component c = Live(words[i]);
			if (c != null && Camera.main != null) points.Add(ScreenPoint(c));
			else if (i + 1 < words.Length && float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(words[++i], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) points.Add(new Vector2(x, y));
			else return null;
		}
		return points.ToArray();
	}

	static Vector2 ScreenPoint(Component c)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
		return new Vector2(Mathf.Round(p.x), Mathf.Round(p.y));
	}

	// Calls a public method of the target, as the button wired to it would. An argument of an
	// object type is a live object named as the target is (self: the target), given as its
	// GameObject or its component of that type (its own, else the first under it); <object>.<field>
	// is that object's field (an object in it given alike), bound to it as a button's parameter is
	// (obj and field).
	static bool Tap(Component target, string methodName, string[] args)
	{
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (m.Name != methodName || ps.Length != args.Length) continue;
			object[] values = new object[ps.Length];
			EventDelegate.Parameter[] bound = new EventDelegate.Parameter[ps.Length];
			try
			{
				for (int i = 0; i < ps.Length; i++)
				{
					Type t = ps[i].ParameterType;
					int dot = args[i].LastIndexOf('.');
					Component owner = dot > 0 ? (args[i].Substring(0, dot) == "self" ? target : Live(args[i].Substring(0, dot))) : null;
					if (owner != null)
					{
						bound[i] = new EventDelegate.Parameter { obj = owner, field = args[i].Substring(dot + 1) };
						values[i] = bound[i].value is Component field && typeof(UnityEngine.Object).IsAssignableFrom(t) ? Given(field, t)
							: Convert.ChangeType(bound[i].value, t, CultureInfo.InvariantCulture);
						continue;
					}
					Component named = typeof(UnityEngine.Object).IsAssignableFrom(t) ? (args[i] == "self" ? target : Live(args[i])) : null;
					values[i] = named != null ? Given(named, t)
						: t.IsEnum ? Enum.Parse(t, args[i])
						: Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
					bound[i] = new EventDelegate.Parameter(values[i]);
				}
			}
			catch (Exception) { continue; }
			Press(target, m, values, bound);
			UnityPlayer.Frame();
			return true;
		}
		return false;
	}

	// An object given for a parameter of type t.
	static object Given(Component c, Type t)
	{
		return t == typeof(GameObject) ? c.gameObject : c.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType) ?? throw new ArgumentException(c.name);
	}

	// The button's trigger: NGUI sends no click to a hidden object or a disabled collider, nor
	// arguments but a button's own, so a handler with buttons wired to it (the lobby's
	// UIEventTrigger, on its click, press or release; Play's MyUIButton and MyUIButtonDown, which
	// pass their own object, and with no live comp call the play's receiver, as a prefab's comp
	// left from an earlier stage does) refuses unless one that passes these arguments is on; the
	// click filter (UIEventTrigger.clickAction, Play's PlayManager.buttonClickAction) sees the
	// handler's name and arguments first and may refuse the call; a handler that throws is logged,
	// as Unity logs it, and play goes on.
	static void Press(Component target, MethodInfo m, object[] values, EventDelegate.Parameter[] bound)
	{
		Component play = PlayManager.Instance != null ? PlayManager.Instance.uiEventReceiver : null;
		Component[] wired = Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)).Cast<Component>().Where(b =>
			b == target && (b is UIEventTrigger && m.Name == "OnClick" || (b is MyUIButton || b is MyUIButtonDown) && m.Name == "Invoke")
			|| b is UIEventTrigger t && Calls(t).Any(d => d.target == target && d.methodName == m.Name)
			|| b is MyUIButton mb && mb.methodName == m.Name && (mb.comp ? mb.comp : play) == target
			|| b is MyUIButtonDown md && md.methodName == m.Name && (md.comp ? md.comp : play) == target).ToArray();
		if (wired.Length > 0 && wired.All(b => Off(b) || b != target && (b is UIEventTrigger t
			? !Calls(t).Any(d => d.target == target && d.methodName == m.Name && d.parameters.Select(p => p.value).SequenceEqual(values, Same))
			: !values.SequenceEqual(new object[] { b.gameObject })))) return;
		try
		{
			bool isOk = true;
			if (play != null && target == play && PlayManager.Instance.buttonClickAction != null)
				PlayManager.Instance.buttonClickAction(ref isOk, m.Name, values.FirstOrDefault() as GameObject);
			else if (UIEventTrigger.clickAction != null)
				UIEventTrigger.clickAction(ref isOk, m.Name, bound);
			if (!isOk) return;
			m.Invoke(target, values);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	// What a trigger calls: on its click, press and release.
	static IEnumerable<EventDelegate> Calls(UIEventTrigger t) => t.onClick.Concat(t.onPress).Concat(t.onRelease);

	// A button NGUI sends no click: hidden, or with its collider off.
	static bool Off(Component b)
	{
		Collider c = b.GetComponent<Collider>();
		Collider2D c2 = b.GetComponent<Collider2D>();
		return !b.gameObject.activeInHierarchy || c != null && !c.enabled || c2 != null && !c2.enabled;
	}

	// A wired argument and a tapped one are the same: equal, or an object and its GameObject.
	static readonly EqualityComparer<object> Same = EqualityComparer<object>.Create((a, b) =>
		Equals(a, b) || a is Component ca && ca.gameObject == (b as GameObject ?? (b as Component)?.gameObject) || b is Component cb && cb.gameObject == a as GameObject,
		o => 0);
}
