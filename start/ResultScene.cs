// What the Result scene holds: its managers and their inspector values.
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameStart
{
	void RegisterResult()
	{
		SceneManager.RegisterScene("Result", () =>
		{
			// The MVP icons: the top killer and a slot for each of the five best.
			ResultManager rm = Root<ResultManager>();
			rm.mvpCharacIconItems = new CharacIconItem[6];
			for (int i = 0; i < rm.mvpCharacIconItems.Length; i++) rm.mvpCharacIconItems[i] = Child<CharacIconItem>(rm, "mvpCharacIconItem" + i, true);
			// The six steps of the result animation, shown one after another.
			rm.aniObjs = new GameObject[6];
			for (int i = 0; i < rm.aniObjs.Length; i++) rm.aniObjs[i] = Child<Transform>(rm, "aniObj" + i, false).gameObject;
			// The grid of the reward icons, shown with the third step.
			rm.conditionGrid = Child<UIGrid>(rm.aniObjs[2].transform, "conditionGrid", true);
			Root<LobbySoundManager>();
			// The player's rank badge jumps and turns when the level goes up.
			rm.resultUserRankItem = Child<ResultUserRankItem>(rm, "resultUserRankItem", true);
			rm.resultUserRankItem.icon = Child<UISprite>(rm.resultUserRankItem, "icon", true);
			Keyframes(rm.resultUserRankItem.icon.gameObject.AddComponent<LPositionAnimation>(), 2).localPos = new Vector3[2];
			Keyframes(rm.resultUserRankItem.icon.gameObject.AddComponent<LRotationAnimation>(), 2).localEulerAngle = new Vector3[2];
			// The stage's name, clear or fail, and its time and best record (or the last wave).
			StageResultInformWindow inform = Child<StageResultInformWindow>(rm, "stageResultInformWindow", true);
			rm.stageResultInformWindow = inform;
			inform.stageClearLabel = Child<UILabel>(inform, "stageClearLabel", true);
			inform.stageNameLabel = Child<UILabel>(inform, "stageNameLabel", true);
			Inform_Stage stage = inform.inform_Stage = Child<Inform_Stage>(inform, "inform_Stage", true);
			stage.bestInformLabel = Child<UILabel>(stage, "bestInformLabel", true);
			stage.lastWaveLabel = Child<UILabel>(stage, "lastWaveLabel", true);
			stage.secondsLabel = Child<UILabel>(stage, "secondsLabel", true);
			Root<ResultEventManager>();
			// Loads the shared atlases the reward icons are made from (LobbyManager.Awake).
			Root<LobbyManager>();
		});
		// A reward's icon on the result screen, as the lobby's.
		Resources.RegisterPrefab("Result/Prefabs/RewardItem", RewardItemContent);
	}
}
