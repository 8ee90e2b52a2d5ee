/*
 * Runs the intro: a timed story text sequence plays while a patch check runs alongside it. The
 * intro dialog starts once both are over; if patching ends first, a button is shown in the
 * meantime.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;
using TaldaNix;

public class IntroManager : MonoBehaviour
{
    public UILabel informLabel;
    public GameObject buttonObj;

    ConversationBox _conversationBox;

    bool _isShowingStory = false;
    bool isStartConvers;


    void OnDestroy()
    {
        _conversationBox = null;
    }

    void Awake()
    {
        // Spawned far to the side (x 4000), at 1/16 scale, and hidden.
        GameObject go = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, Vector3.right * 4000, Vector3.one * 0.0625f);
        _conversationBox = go.GetComponent<ConversationBox>();
        _conversationBox.objs.SetActive(false);

        informLabel.text = string.Empty;

        Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset, true);
    }

    IEnumerator Start()
    {
        _isShowingStory = true;

        StartCoroutine(_CheckDonePatch());

        yield return new WaitForSeconds(3f);

        informLabel.gameObject.SetActive(false);

        // Fifteen lines, keys #IntroText0 to #IntroText14, each shown for 4 seconds, so the story
        // ends about 63 seconds after Start.
        for (int i = 0; i < 15; ++i)
        {
            informLabel.text = Localization.Get("#IntroText" + i);
            informLabel.gameObject.SetActive(true);

            yield return new WaitForSeconds(4f);
        }

        _isShowingStory = false;
        if (!TitleEventReceiver.Instance.isPatchStart)
            OnStartConversation();
    }

    IEnumerator _CheckDonePatch()
    {
        yield return new WaitForSeconds(5f);

        while (TitleEventReceiver.Instance.isPatchStart)
            yield return null;

        // If the story is still running when patching ends, the button is shown; otherwise the
        // story has already finished and the dialog starts here.
        if (_isShowingStory)
        {
            buttonObj.SetActive(true);
        }
        else
        {
            OnStartConversation();
        }
    }

    public void OnStartConversation()
    {
        // Both the story end and the patch check can reach this, so the flag makes the dialog
        // start only once.
        if (isStartConvers)
            return;

        isStartConvers = true;

        buttonObj.SetActive(false);

        DialogManager.GetManager().RunDialogs("IntroDialog", Finish);
    }

    /// <summary>
    /// Completion callback of the intro dialog. It resets the saved flag, stores stage 499 in
    /// PlayerPrefs, the game manager and the player data, then loads ToPlay.
    /// </summary>
    public void Finish()
    {
        PlayerPrefs.SetInt("isSaved", 0);
        PlayerPrefs.SetInt("stageId", 499);
        GameManager.Instance.curStageId.Value = 499;
        PlayerData.Instance.curPId = new MySecurityInt(499);
        TaldaNixManager.LoadScene("ToPlay");
    }
}
