/*
 * Fills the stage or climb result panel: rank and scores for climb stages, and for others the
 * clear state with either a best-time comparison or the wave reached. Set is called from
 * ResultManager.SuccessGetRewardData, after preRank, IsClear and climbScoreInform are set there.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class StageResultInformWindow : MonoBehaviour {
  public GameObject newRecordObj, newObj;
  public UILabel stageClearLabel, stageNameLabel;

  public Inform_Stage inform_Stage;
  public Inform_Climb inform_Climb;

  void Awake() {
    newRecordObj.SetActive(false);
    newObj.SetActive(false);

    inform_Stage.gameObject.SetActive(false);
    inform_Climb.gameObject.SetActive(false);
  }

	public void Set(IngameStageType stageType, int preBestSeconds, int curSeconds) {

    if(stageType == IngameStageType.climbTop) {
      inform_Climb.gameObject.SetActive(true);

      ClimbTopLobby climbTopLobby = new ClimbTopLobby();
      climbTopLobby.SetRankString(inform_Climb.rankLabel, PlayerData.Instance.myClimbRankData.rank, PlayerData.Instance.myClimbRankData.totalUser, true);

      // A lower rank number is better, so a preRank above the new rank counts as an improvement;
      // it also sets ResultManager's new-record flag.
      if (Singleton<ResultManager>.Instance.preRank > PlayerData.Instance.myClimbRankData.rank) {
        inform_Climb.rankLabel.color = Color.green;
        Singleton<ResultManager>.Instance.isNewRecordInClimbRank = true;
        newRecordObj.SetActive(true);
      }
      else {
        inform_Climb.rankLabel.color = Color.white;
        Singleton<ResultManager>.Instance.isNewRecordInClimbRank = false;
      }

      ClimbScoreInform climbScoreInform = Singleton<ResultManager>.Instance.climbScoreInform;
      
      int totalScore = climbScoreInform.timeScore + climbScoreInform.totalBonusScore;
      inform_Climb.baseScoreLabel.text = LobbyManager.Instance.Number2DotNumberStr(climbScoreInform.timeScore);
      inform_Climb.bonusScoreLabel.text = LobbyManager.Instance.Number2DotNumberStr(climbScoreInform.totalBonusScore);
      inform_Climb.totalScoreLabel.text = LobbyManager.Instance.Number2DotNumberStr(totalScore);


    } else {
      inform_Stage.gameObject.SetActive(true);
      stageNameLabel.text = StageInformLobby.GetStageName(StageManager.Instance.stageId.Value);

      // On a clear, the best label first shows the previous best time, and _ShowBestScoreAni then
      // counts up the current time.
      if (Singleton<ResultManager>.Instance.IsClear) {
        inform_Stage.bestInformLabel.text = Localization.Get("@BestRecord");
        inform_Stage.lastWaveLabel.text = GetTimerStr(preBestSeconds);
        StartCoroutine(_ShowBestScoreAni(curSeconds, preBestSeconds));
      } else {
        inform_Stage.bestInformLabel.text = Localization.Get("@LastWave");
        inform_Stage.lastWaveLabel.text = StageManager.Instance.lastWave.Value + Localization.Get("@Wave");
        inform_Stage.secondsLabel.text = GetTimerStr(curSeconds);
      }

      if (Singleton<ResultManager>.Instance.IsClear) {
        GameManager.Instance.stageClear = true;
        stageClearLabel.text = Localization.Get("@StageClear");
      } else {
        GameManager.Instance.stageClear = false;
        stageClearLabel.text = Localization.Get("@StageFailed");
      }

    }
	}
  /// <summary>
  /// Hours appear only when nonzero and are not zero-padded, while minutes always take two digits:
  /// 3725 gives "1: 02: 05", 65 gives "01: 05" and 5 gives "00: 05".
  /// </summary>
  string GetTimerStr(int secs) {
    StringBuilder sb = new StringBuilder();
    int hour;
    if ((hour = secs / 3600) > 0) {
      sb.Append(secs / 3600);
      sb.Append(": ");
      secs -= hour * 3600;
    }
    int minute;
    if ((minute = secs / 60) > 0) {
      sb.Append((secs / 60).ToString("00"));
      sb.Append(": ");
      secs -= minute * 60;
    } else {
      sb.Append("00: ");
    }
    sb.Append(secs.ToString("00"));
    return sb.ToString();
  }



  IEnumerator _ShowBestScoreAni(int curSeconds, int preBestSeconds) {
    // Waits until the seconds label is active and enabled, so the count-up is not played unseen.
    while (!inform_Stage.secondsLabel.isActiveAndEnabled) {
      yield return null;
    }

    // Counts the current time up over 180 frames; e.g. 90 s advances 0.5 s per frame, rounded.
    float addSec = curSeconds / 180f;
    for (int i = 1; i <= 180; i++) {
      yield return null;
      inform_Stage.secondsLabel.text = GetTimerStr(Mathf.RoundToInt(addSec * i));
    }

    inform_Stage.secondsLabel.text = GetTimerStr(curSeconds);

    // Equal time also counts as a new record. The best-time label then counts down over 60 frames
    // to the current time.
    if(curSeconds <= preBestSeconds) {
      newRecordObj.SetActive(true);
      newObj.SetActive(true);
      float subSec = (preBestSeconds - curSeconds) / 60f;
      for (int i = 1; i <= 60; i++) {
        inform_Stage.lastWaveLabel.text = GetTimerStr(preBestSeconds - Mathf.RoundToInt(subSec * i));
        yield return null;
      }
      inform_Stage.lastWaveLabel.text = GetTimerStr(curSeconds);
    }


  }
}
