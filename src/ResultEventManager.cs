/*
 * Button handlers for a result screen: go to the lobby, retry the same stage, or move on. Every
 * path that leaves destroys the StageManager object before loading the next scene. Retry first
 * checks hearts, then copies the stage id, rewards and difficulty into shared state for the play
 * scene.
 */
using UnityEngine;
using TaldaNix;

public class ResultEventManager : MonoBehaviour
{
    public void OnGoToLobby(GameObject button)
    {
        // A pending new climb record shows the rank-up window and hides this button instead of
        // leaving, clearing the flag so a later call goes to the lobby.
        if (Singleton<ResultManager>.Instance.isNewRecordInClimbRank)
        {
            Singleton<ResultManager>.Instance.isNewRecordInClimbRank = false;
            button.SetActive(false);
            Singleton<ResultManager>.Instance.rankUpWindow.ShowRankUp(Singleton<ResultManager>.Instance.preRank, PlayerData.Instance.myClimbRankData.rank);
        }
        else
        {
            Destroy(StageManager.Instance.gameObject);
            TaldaNixManager.LoadScene("ToLobby");
        }
    }

    public void OnChallengeAgain()
    {
        int needHeart = Singleton<ResultManager>.Instance.needHeart;

        // With too few hearts, only a confirm window appears and the scene stays.
        if (PlayerData.Instance.heart.IsCantUse(needHeart))
        {
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(GameManager.Instance.GetResourceName(5003) + Localization.Get("@IsNotEnough"), RewardType.none, 0, 0, null, false, Localization.Get("@Confirm"));
        }
        else
        {
            int stageId = StageManager.Instance.stageId.Value;
            IngameStageType ingameStageType = GameManager.Instance.GetIngameStageType(stageId);

            GameManager.Instance.curStageId.Value = stageId;
            PlayerData.Instance.curClearRewards = Singleton<ResultManager>.Instance.curClearRewards;
            PlayerData.Instance.selectedDifficult = StageManager.Instance.selectedDifficult;
            PlayerData.Instance.isLoad.Value = 0;

            Destroy(StageManager.Instance.gameObject);
            TaldaNixManager.LoadScene("ToPlay");
        }
    }

    public void OnChallengeNext()
    {
        // When IsHaveStory returns false, the player stays on this screen.
        if (!IsHaveStory())
        {
            return;
        }
        Destroy(StageManager.Instance.gameObject);
        TaldaNixManager.LoadScene("ToLobby");
    }

    bool IsHaveStory()
    {
        // Tutorial levels below 5 always count as having story.
        if (PlayerData.Instance.TutoLevelWithoutSurve < 5)
        {
            return true;
        }

        // For level 7 the key is "Tuto7_AD"; story counts only if that PlayerPrefs value is not
        // above zero and the matching Dialogs text asset loads.
        string key = "Tuto" + PlayerData.Instance.TutoLevelWithoutSurve + "_AD";
        if (PlayerPrefs.GetInt(key, 0) > 0)
        {
            return false;
        }

        TextAsset prologue = Resources.Load<TextAsset>("Dialogs/" + key);
        if (prologue == null)
        {
            return false;
        }


        return true;
    }
}
