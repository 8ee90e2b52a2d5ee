// The start: plays Unity's part. It starts the server stand-ins, loads the Title scene and reads
// typed commands, one a line, as a person's taps on the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const string Usage = "commands: tap <Component> <Method> [args...] (self: the component's own) | wait <seconds> | show | quit";

	public static void Main(string[] args)
	{
		GameStart start = GameStart.Launch(args.Contains("--returning"));
		Console.WriteLine(Usage);
		string line;
		while (!UnityPlayer.quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			if (!Run(words)) Console.WriteLine(Usage);
		}
		Application.Quit();
		UnityPlayer.Run(0f); // the player closing: OnApplicationQuit, then every object destroyed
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
				UnityPlayer.Run(seconds);
				return true;
			case "show":
				if (words.Length != 1) return false;
				Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
				// A label shows when the objects above it are active (blank placeholder labels
				// themselves start inactive).
				foreach (UILabel label in Resources.FindObjectsOfTypeAll(typeof(UILabel)))
					if (!string.IsNullOrEmpty(label.text) && (label.transform.parent == null || label.transform.parent.gameObject.activeInHierarchy))
						Console.WriteLine("  " + label.name + ": " + label.text);
				return true;
			case "tap":
				return words.Length >= 3 && Tap(words[1], words[2], words.Skip(3).ToArray());
		}
		return false;
	}

	// Calls a public method of the live component of that type, as the button wired to it would;
	// the argument self stands for the component's own transform (or other component).
	static bool Tap(string typeName, string methodName, string[] args)
	{
		Type type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
		Component target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
		if (target == null) return false;
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (m.Name != methodName || ps.Length != args.Length) continue;
			object[] values = new object[ps.Length];
			try
			{
				for (int i = 0; i < ps.Length; i++)
					values[i] = args[i] == "self" && typeof(Component).IsAssignableFrom(ps[i].ParameterType) ? target.GetComponent(ps[i].ParameterType)
						: ps[i].ParameterType.IsEnum ? Enum.Parse(ps[i].ParameterType, args[i])
						: Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
			}
			catch (Exception) { continue; }
			Press(target, m, values);
			UnityPlayer.Frame();
			return true;
		}
		return false;
	}

	// The button's trigger: UIEventTrigger.clickAction sees the handler's name and arguments first
	// and may refuse the call; a handler that throws is logged, as Unity logs it, and play goes on.
	static void Press(Component target, MethodInfo m, object[] values)
	{
		try
		{
			if (UIEventTrigger.clickAction != null)
			{
				bool isOk = true;
				UIEventTrigger.clickAction(ref isOk, m.Name, values.Select(v => new EventDelegate.Parameter(v)).ToArray());
				if (!isOk) return;
			}
			m.Invoke(target, values);
		}
		catch (Exception e) { Debug.LogException(e); }
	}
}
