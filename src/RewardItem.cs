/*
 * Holds the widgets for one reward icon on the result screen; ResultManager sets rankUpIcon and
 * reveals each item in turn.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour {
	public UISprite[] sprites;
	public UILabel rewardAmoutLabel;
  /// <summary>
  /// Filled in by ResultManager and StageInformLobby when the reward icon is built.
  /// </summary>
  public int idx, rewardType, rewardCount;
  public bool isGet;


  public GameObject rankUpIcon;

  void OnDestroy() {
    DestroyLink.Play(this);
  }
}
