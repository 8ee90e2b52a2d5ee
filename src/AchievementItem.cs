/*
 * Fills one achievement row from an AchievementData. SetAchieveInform first resets the row with
 * Init, then shows one of three buttons and draws progress. It builds the description from a key
 * chosen by the achievement's category, which is index / 100 (so 1402 falls in category 14), and
 * finally writes the reward line.
 */
using UnityEngine;
using Coroutine = System.Collections.IEnumerator;


public class AchievementItem : cUIScrollListBase {
    public UISprite icon;
    public UILabel achieveInformLabel;
    public UILabel rewardInformLabel;
    public UILabel valueLabel;
    public UISlider progressBar;
    public RewardItem rewardItem;
    public GameObject recvebutton;
    public GameObject progressbutton;
    public GameObject completeButton;
    public int count;
    public int index;


    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void Init() {
        recvebutton.SetActive(false);
        progressbutton.SetActive(false);
        completeButton.SetActive(false);
        progressBar.gameObject.SetActive(false);
        valueLabel.text = null;
    }
    public void SetAchieveInform(AchievementData data) {
        Init();
        bool temp = data.IsCompletable();

        // A negative currentCount marks an achievement already finished, so only the complete
        // button shows. Otherwise IsCompletable chooses between the receive and progress buttons.
        completeButton.SetActive(data.currentCount < 0);
        recvebutton.SetActive(temp && data.currentCount >= 0);
        progressbutton.SetActive(!temp && data.currentCount >= 0);

        int category = data.index/100;

        if (data.currentCount > -1) {
            // Categories 12 and 13 show yes-or-no progress as 0 / 1 or 1 / 1. Other categories
            // show counts: 3 of 10 gives 3 / 10 and a bar at 0.3.
            if (category != 12 && category != 13) {
                valueLabel.text = data.currentCount + " / " + data.completeCount;
                float temp2 = (float)data.currentCount / (float)data.completeCount;
                // The bar stays hidden while progress is zero.
                if (temp2 > 0) {
                    progressBar.value = temp2;
                    progressBar.gameObject.SetActive(true);
                }
            } else {
                int temp2 = data.IsCompletable() ? 1:0;
                valueLabel.text = temp2 + " / 1";
                if (temp2 > 0) {
                    progressBar.value = temp2;
                    progressBar.gameObject.SetActive(true);
                }        
            }
        }

        // Categories 11 and 13 use one key per index with no arguments. Category 14 uses the index
        // key with a grade letter, three indices per grade: 1401 to 1403 give B, 1404 to 1406 give
        // A, and 1407 to 1409 give S. Other categories share one key per category, filled with the
        // target count.
        if (category == 11 || category == 13) {
            SetAchieveInformText(data.index, new string[0]);
        } else if (category == 14) {
            int rank = ((data.index - 1401) / 3);
            string[] ep = new string[] { "B", "A", "S" };
            SetAchieveInformText(data.index, new string[] { ep[rank], ((int)data.completeCount).ToString() });
        } else {
            SetAchieveInformText(category, new string[] { ((int)data.completeCount).ToString() });
        }
        
        var rewardinformText = Localization.Get("@Reward") + " : ";
        string rewardCountString = StageInformLobby.Instance.GetRewardsFullName((int)data.rewardType, data.rewardCount);

        rewardInformLabel.text = rewardinformText + rewardCountString;
    }

    void SetAchieveInformText(int idx, params string[] args) {
        // With no arguments the text is used as it is, without string.Format.
        if (args.Length > 0) {
            achieveInformLabel.text = string.Format(Localization.Get("@AchieveList" + idx), args);
        } else {
            achieveInformLabel.text = Localization.Get("@AchieveList" + idx);
        }
    }
}
