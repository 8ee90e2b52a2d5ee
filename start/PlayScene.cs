// What the Play scene holds: its managers and their inspector values.
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	void RegisterPlay()
	{
		SceneManager.RegisterScene("Play", () =>
		{
			Root<PlayManager>();
			Root<UIEventReceiver>();
			Root<SaveAndLoad>();
		});
	}
}
