using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game as the start joins it, for one test: a fresh engine and PlayerPrefs, the server
// stand-ins on 127.0.0.1 and the scenes the start registers, from Title on.
public sealed class GameRun : IDisposable
{
	public readonly GameStart start;
	static object account = new object();

	public GameRun(bool returningPlayer)
	{
		UnityPlayer.Reset();
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		start = GameStart.Launch(returningPlayer);
		account = Account;
		UnityPlayer.Frame();
	}

	public GameServer.Account Account { get { return start.server.account; } }

	public static string Scene { get { return SceneManager.GetActiveScene().name; } }

	// Runs frames until done (read under the lock the server stand-in answers in), then, once logged
	// in, until the game has the answers to its requests (the connecting overlay gone), as a person
	// waits before the next tap (before the login, the overlay is the title's cover, which the login's
	// answer closes); fails the test when either is not reached within maxSeconds.
	public static void Until(Func<bool> done, float maxSeconds = 60f)
	{
		Assert.True(UnityPlayer.RunUntil(() => { lock (account) return done(); }, maxSeconds), "not reached within " + maxSeconds + " s");
		Assert.True(UnityPlayer.RunUntil(() => ConnectServer.Instance == null || PlayerData.Instance == null
			|| string.IsNullOrEmpty(PlayerData.Instance.session) || !ConnectServer.Instance.IsConnecting, maxSeconds), "still connecting after " + maxSeconds + " s");
	}

	// Whether an exception has been logged since the call (as Unity's console shows one).
	public static Func<bool> Exceptions()
	{
		bool thrown = false;
		Application.logMessageReceived += (text, stack, type) => thrown |= type == LogType.Exception;
		return () => thrown;
	}

	// A public handler of the live component of type T, as a person's tap calls it.
	public static T Live<T>() where T : UnityEngine.Object
	{
		T t = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		Assert.NotNull(t);
		return t;
	}

	// The app started again after it was closed (GameStart.Relaunch).
	public void Relaunch()
	{
		start.Relaunch();
	}

	public void Dispose()
	{
		UnityPlayer.Reset();
		start.Stop();
	}
}
