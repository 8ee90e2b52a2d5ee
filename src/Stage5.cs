/*
 * Runs a compose tutorial. Awake forwards the dialog manager's start callback to
 * tutoStartCallback, loads an arrow, a spotlight and a recommendation item, and subscribes to the
 * game-over, button-click and compose events. Start waits 4 s, runs "Stage5_Start" and sets
 * ShowRecommend as the next callback, which calls rcci.ShowRecommend with 54 and animates the
 * spotlight. A compose with id 54 passes 66 to rcci.ShowRecommend; a compose with id 66 unhooks
 * the click and compose handlers and destroys the item. Game over signals NextDialog 2.5 s later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

/// <summary>
/// tutorial stage.
/// </summary>
public class Stage5 : MonoBehaviour
{
	// tutorial stage's many field data.
	private DialogManager dialogMng;
        
    /// <summary>
    /// Loaded under the conversation box, so its local position is set in that box's space.
    /// </summary>
    private GameObject _arrowObj;

    // for step spotlight
    SpotLightImage spotLight;
    /// <summary>
    /// The running arrow-follow coroutine, or null; it is kept so that starting a new one stops the
    /// old one first.
    /// </summary>
    private Coroutine curArrowAction;

    /// <summary>
    /// The recommendation item under playUI. It is destroyed by ComposeCheck once id 66 is
    /// composed.
    /// </summary>
    private RecommendComposeChartItem rcci;

	public void NextDialog(){
		dialogMng.IsTutorialFin = true;
	}

    void Awake()
    {
        // initialize local GameObject object
		dialogMng = DialogManager.GetManager();

		// The values argument is ignored; while tutoStartCallback is null, nothing runs.
		dialogMng.TutoStartCallback = (values) =>{

            if(tutoStartCallback != null)
                tutoStartCallback();
		};
        
        _arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow",
            dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
        _arrowObj.SetActive(false);
        
        PlayManager.Instance.awakeAction += Awaked;

        spotLight = PlayManager.Instance.GetSpotLightImage();
        // Resting spotlight state: centre, size 15 × 9. SpotLightOut animates back to it.
        spotLight.StaticMove(Vector3.zero, new Vector3(15f, 9f, 1f));
        spotLight.gameObject.SetActive(false);

        // Placed at local (36, 15) under playUI and kept hidden until rcci.ShowRecommend is
        // called.
        GameObject obj = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform, Vector3.zero, Vector3.one);
        rcci = obj.GetComponent<RecommendComposeChartItem>();
        obj.transform.localPosition = new Vector3(36f, 15f, 0f);
        obj.SetActive(false);

        PlayManager.Instance.ac_np_GameOverBonus += EndTutorialProcess;

        PlayManager.Instance.buttonClickAction += RecommendClickCheck;
        PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
    }

    /// <summary>
    /// Composing id 54 passes 66 to rcci.ShowRecommend. Composing id 66 removes both handlers and
    /// destroys the item, so no later compose reaches rcci.
    /// </summary>
    void ComposeCheck(Character charac, int none)
    {
        if (charac.id == 54)
            rcci.ShowRecommend(66);

        if (charac.id == 66)
        {
            PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
            PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
            Destroy(rcci.gameObject);
        }
    }

    void Awaked(int a)
    {
        PlayManager.Instance.QuestPercentBonus(-200);
        
        Transform changeArrangeBtn = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
        changeArrangeBtn.GetComponent<UICharacterSprite>().MyColor = Color.grey;
        changeArrangeBtn.GetComponent<BoxCollider2D>().enabled = false;

        EventManager.Instance.IsCanJoinStoryZone = false;
    }

    /// <summary>
    /// The 4 s wait comes before the dialog starts; ShowRecommend runs only on the dialog manager's
    /// next start callback.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(4f); // for joinSe. -4
        dialogMng.RunDialogs("Stage5_Start", null); // for showDialog.
        tutoStartCallback = ShowRecommend;
    }

    /// <summary>
    /// Narrows the spotlight to (25.5, 14.8) at size 4 × 1.4, then widens it again 1.25 s later
    /// through SpotLightOut.
    /// </summary>
    public void ShowRecommend()
    {
        rcci.ShowRecommend(54);
        spotLight.AnimateMove(new Vector3(25.5f, 14.8f, 0), new Vector3(4, 1.4f, 1), false);
        Invoke("SpotLightOut", 1.25f);
    }

    /// <summary>
    /// Reacts only to "OnClickRecommendCompose" and leaves isOk unchanged, so the click still goes
    /// through.
    /// </summary>
    void RecommendClickCheck(ref bool isOk, string methodName, GameObject button)
    {
        if (methodName.Equals("OnClickRecommendCompose"))
        {
            PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1, 3.15f, 0), new Vector3(40, 1.2f, 1), false);
            Invoke("SpotLightOut", 1f);
        }
    }

    void SpotLightOut()
    {
        spotLight.AnimateMove(Vector3.zero, new Vector3(15f, 9f, 1f), true);
    }    
	
	/// <summary>
	/// Unsubscribes first, so only the first game over schedules the NextDialog call 2.5 s later.
	/// </summary>
	public void EndTutorialProcess(int isClear){
        PlayManager.Instance.ac_np_GameOverBonus -= EndTutorialProcess;
		Invoke("NextDialog", 2.5f);
	}
    
    IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle)
    {
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        _arrowObj.transform.localPosition = localPos;
        _arrowObj.transform.localEulerAngles = localEulerAngle;
        _arrowObj.SetActive(true);
    }

    private void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
    {
        if(curArrowAction != null)
            StopCoroutine(curArrowAction);

        curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));
    }

    private void InactiveArrowToGameObj()
    {
        if (curArrowAction != null)
            StopCoroutine(curArrowAction);

        curArrowAction = null;

        _arrowObj.SetActive(false);
    }

    /// <summary>
    /// Maps the target's offset from the camera to arrow units with ratio = 1080 / (2 ×
    /// orthographicSize). For example, with size 27 the ratio is 20, so a target 3 units right puts
    /// the arrow 60 units right. The loop ends once the arrow is deactivated.
    /// </summary>
    IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
    {
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        _arrowObj.SetActive(true);

        Transform arrowTr = _arrowObj.transform;
        Camera mainCam = Camera.main;
        Transform camTr = Camera.main.transform;

        while(true)
        {
            if (_arrowObj.activeSelf == false)
                break;

            float ratio = 1080f / (mainCam.orthographicSize * 2f);
            Vector3 targetPos = targetTr.localPosition - camTr.localPosition;
            targetPos += offset;

            arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio, 0f);
            arrowTr.localEulerAngles = angle;

            yield return null;
        }
    }

    /// <summary>
    /// Wraps the name in corner brackets inside an NGUI colour tag; "[-]" closes the colour.
    /// </summary>
    private string GetCharacNameForConvers(int characId)
    {
        StringBuilder strBuilder = new StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
        strBuilder.Append("「");
        strBuilder.Append(GameManager.Instance.GetCharacName(characId));
        strBuilder.Append("」[-]");
        return strBuilder.ToString();
    }



    /// <summary>
    /// Holds -1 when no notice is shown.
    /// </summary>
    private int displayNoticeId = -1;
    /// <summary>
    /// Closes any earlier notice first, so at most one notice id is held at a time; 30 is passed as
    /// the second argument.
    /// </summary>
    private void ShowInformMsg(string msg)
    {
        CloseInformMsg();
        displayNoticeId = DisplayManager.Instance.DisplayNotice(msg, 30);
    }

    private void CloseInformMsg()
    {
        if(displayNoticeId != -1)
        {
            DisplayManager.Instance.DelDisplay(displayNoticeId);
            displayNoticeId = -1;
        }
    }

    /// <summary>
    /// Linear search that returns the first character with a matching id, or null if none matches.
    /// </summary>
    private Character FindCharac(int characId)
    {
        List<Character> characlist = CharacManager.Instance.characList;

        for (int i = 0; i < characlist.Count; i++)
        {
            Character charac = characlist[i];
            if (charac.id == characId)
            {
                return charac;
            }
        }

        return null;
    }

    private System.Action tutoStartCallback;
}
