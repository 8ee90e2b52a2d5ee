using System.Collections;
using QuariTro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine rules the game rests on: a scene switch keeps DontDestroyOnLoad objects (the
// managers made by SingletonMono) and destroys the rest; coroutines wait on scaled time.
[Collection("Engine")]
public class EngineTests
{
	public class Keeper : SingletonMono<Keeper> { }

	public class Waiter : MonoBehaviour
	{
		public bool resumed;
		IEnumerator Start()
		{
			yield return new WaitForSeconds(2f);
			resumed = true;
		}
	}

	[Fact]
	public void SceneSwitchKeepsDontDestroyOnLoadObjects()
	{
		UnityPlayer.Reset();
		SceneManager.RegisterScene("A", () => new GameObject("InA").AddComponent<Waiter>());
		SceneManager.RegisterScene("B", () => new GameObject("InB"));
		SceneManager.LoadScene("A");
		UnityPlayer.Frame();
		Keeper keeper = Keeper.Instance;
		GameObject inA = GameObject.Find("InA");
		Assert.NotNull(inA);

		SceneManager.LoadScene("B");
		Assert.Equal("A", SceneManager.GetActiveScene().name); // switches at the end of the frame
		UnityPlayer.Frame();

		Assert.Equal("B", SceneManager.GetActiveScene().name);
		Assert.True(inA == null);
		Assert.NotNull(GameObject.Find("InB"));
		Assert.True(keeper != null);
		Assert.Same(keeper, Keeper.Instance);
	}

	[Fact]
	public void StartCoroutineWaitsOnScaledTime()
	{
		UnityPlayer.Reset();
		Waiter w = new GameObject("W").AddComponent<Waiter>();
		UnityPlayer.Run(1.9f);
		Assert.False(w.resumed);
		UnityPlayer.Run(0.2f);
		Assert.True(w.resumed);

		Time.timeScale = 2f;
		Waiter fast = new GameObject("F").AddComponent<Waiter>();
		UnityPlayer.Run(1.1f);
		Time.timeScale = 1f;
		Assert.True(fast.resumed);
	}

	// Reset sends OnDestroy, as a scene unload does: the Play scene's managers stop their worker
	// threads and forget their instances instead of running on into the next test.
	[Fact]
	public void ResetSendsOnDestroy()
	{
		using (GameRun run = new GameRun(true))
		{
			PlayTests.StartStage(1);
			Assert.NotNull(p_RunManager.Instance);
			UnityPlayer.Reset();
			Assert.Null(p_RunManager.Instance);
		}
	}
}
