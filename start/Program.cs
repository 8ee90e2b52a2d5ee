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
	const string Usage = "commands: tap <Component> <Method> [args...] (Component#n: the n-th of its type; self: the component's own, #n: the n-th of the argument's type) | wait <seconds> | show | quit";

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
	// the argument self stands for the component's own transform (or other component, or its
	// GameObject), #n for the n-th (from 0) live component of the argument's type, as the icon
	// tapped in a list; Component#n taps the n-th live component of that type.
	static bool Tap(string typeName, string methodName, string[] args)
	{
		string[] named = typeName.Split('#');
		int nth = 0;
		Type type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == named[0]);
		Component target = type == null || (named.Length > 1 && !int.TryParse(named[1], out nth)) ? null : UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(nth) as Component;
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
						: args[i] == "self" && ps[i].ParameterType == typeof(GameObject) ? target.gameObject
						: args[i].StartsWith("#") && typeof(Component).IsAssignableFrom(ps[i].ParameterType) ? UnityEngine.Object.FindObjectsOfType(ps[i].ParameterType)[int.Parse(args[i].Substring(1))]
						: ps[i].ParameterType.IsEnum ? Enum.Parse(ps[i].ParameterType, args[i])
						: Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
			}
			catch (Exception) { continue; }
			m.Invoke(target, values);
			UnityPlayer.Frame();
			return true;
		}
		return false;
	}
}
