// What the Lobby scene holds: its managers and their inspector values.
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	void RegisterLobby()
	{
		SceneManager.RegisterScene("Lobby", () =>
		{
			Root<LobbyManager>();
			Root<LobbyEventReciever>();
			Root<CloudManager>();
			Root<LobbySoundManager>();
		});
	}
}
