// What the Result scene holds: its managers and their inspector values.
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	void RegisterResult()
	{
		SceneManager.RegisterScene("Result", () =>
		{
			Root<ResultManager>();
			Root<ResultEventManager>();
			// Loads the shared atlases the reward icons are made from (LobbyManager.Awake).
			Root<LobbyManager>();
		});
	}
}
