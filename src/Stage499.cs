/*
 * Scripts a tutorial stage as one timed sequence. Awake loads the tutorial texts, creates four
 * effect objects and a black cover, and forwards the dialog manager's TutoStartCallback to
 * whatever action tutoStartCallback holds at that moment. When PlayManager raises awakeAction,
 * Awaked spawns nine hidden heroes into _heroCharacObjList, forces thirty monsters and three more
 * characters, and locks parts of the UI. Start then signals the dialog at fixed delays, reveals
 * the first eight heroes while a camera-follow coroutine tracks characters, and hooks the
 * first-wave and game-over events. After a clear, _GameClear, AllNpcOn and Final are chained
 * through tutoStartCallback until the lobby scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// tutorial stage.
/// </summary>
public class Stage499 : MonoBehaviour
{
    /// <summary>
    /// Fetched in Awake; NextDialog and the callback wiring both go through it.
    /// </summary>
    private DialogManager dialogMng;

    /// <summary>
    /// Heroes in spawn order. Start reveals indices 0 to 7 and FirstWave reveals index 8, so the
    /// order of the Add calls in Awaked decides who appears when.
    /// </summary>
    private List<ObjBase> _heroCharacObjList;
    /// <summary>
    /// Four effects shared round-robin by Start through i % 4, so eight heroes use each effect
    /// twice; for example, hero 5 reuses effect 1.
    /// </summary>
    private GameObject[] _showGenEffects;

    /// <summary>
    /// Loaded once in Awake, parked at x = 1000 and inactive until _GameClear shows it.
    /// </summary>
    private GameObject _blackScene;

    /// <summary>
    /// Loaded under the conversation box in _GameClear and shown only when ActiveAllOfNpc runs.
    /// </summary>
    private GameObject _AllOfNpcs;


	/// <summary>
	/// Sets IsTutorialFin on the dialog manager. The stage uses this as its only signal to the
	/// running dialog, so the delays before each call set the pacing.
	/// </summary>
	private void NextDialog(){
		dialogMng.IsTutorialFin = true;
	}

    void Awake()
    {
		// localize setting.
		TextAsset trans = Resources.Load("Localize/TutorialTexts") as TextAsset;
		// Must run before any Localization.Get call, such as the message in DontComposeAction.
		Localization.LoadCSV( trans, true );

        _showGenEffects = new GameObject[4];

        // Each effect is scaled to 0.75, drawn at sorting order -300 and left inactive until Start
        // moves it onto a revealed hero.
        for (int i = 0; i < 4; i++)
        {
            _showGenEffects[i] = GameManager.Instance.LoadPrefab("Play/Effects/LevelUp/Prefabs/ShowLevelUp", null, Vector3.zero, Vector3.one * 0.75f);
            _showGenEffects[i].GetComponent<SortingOrder>().SetSortingOrder(-300);
            _showGenEffects[i].SetActive(false);
        }

		// 스테이지 초기화.
        PlayManager.Instance.awakeAction += Awaked;

        // initialize local GameObject object
		dialogMng = DialogManager.GetManager();

		// The values argument is ignored. The call goes to whatever tutoStartCallback holds at
		// that moment, which is null until _GameClear and then AllNpcOn and later Final; while it
		// is null nothing happens.
		dialogMng.TutoStartCallback = (values) =>{

            if (tutoStartCallback != null)
                tutoStartCallback();
		};

        _blackScene = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/blackScene", null, Vector3.right * 1000, Vector3.one);
        _blackScene.SetActive(false);
    }

    /// <summary>
    /// Runs on PlayManager's awakeAction. It builds the hero list from scratch, so anything that
    /// reads _heroCharacObjList (Start, FirstWave) relies on this having run first.
    /// </summary>
    void Awaked(int a)
    {
        _heroCharacObjList = new List<ObjBase>();

        // Writes grade levels for indices 0 to 4 directly; gradeLevel must have at least five
        // entries.
        PlayManager.Instance.gradeLevel[4] = 75;
        PlayManager.Instance.gradeLevel[3] = 40;
        PlayManager.Instance.gradeLevel[2] = 40;
        PlayManager.Instance.gradeLevel[1] = 40;
        PlayManager.Instance.gradeLevel[0] = 30;

        // Each of the first seven heroes gets an AutoMove set with (450, 5) and switched to auto.
        // It keeps its animation memory while disabled and is then deactivated so Start can reveal
        // it later.
        ObjBase cObj = PlayManager.Instance.PopCharacter(null, 314, new Vector3(-37.3f, 0.4f, 0f), true);
        _heroCharacObjList.Add(cObj);
        AutoMove charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 302, new Vector3(-17f, -21.6f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 309, new Vector3(12.7f, -13.8f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 307, new Vector3(40.9f, 0f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 316, new Vector3(22.7f, 19.1f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 304, new Vector3(0f, 13.3f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        cObj = PlayManager.Instance.PopCharacter(null, 317, new Vector3(-28.2f, 16.6f, 0f), true);
        _heroCharacObjList.Add(cObj);
        charAutoMove = cObj.go.AddComponent<AutoMove>();
        charAutoMove.Set(450, 5);
        charAutoMove.OnClickAuto();
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        // The last two heroes get no AutoMove; they are only kept hidden with their animation
        // memory.
        cObj = PlayManager.Instance.PopCharacter(null, 323, new Vector3(0f, 0f, 0f), true);
        _heroCharacObjList.Add(cObj);
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        // The x value evaluates to -53.4 + 53.4 + 1 = 1.
        cObj = PlayManager.Instance.PopCharacter(null, 153, new Vector3(-53.4f + 53.4f + 1, 0f, 0f), true);
        _heroCharacObjList.Add(cObj);
        cObj.GetComponent<Character>().myAnimation.IsMaintainMemWhenDisable = true;
        cObj.go.SetActive(false);

        // Goes through every D0_SkillBase on every hero while the heroes are still inactive and
        // calls PreInitFireObj on each.
        foreach (ObjBase ob in _heroCharacObjList)
        {
            D0_SkillBase[] bases = ob.GetComponents<D0_SkillBase>();

            foreach (var skillBase in bases)
            {
                skillBase.PreInitFireObj();
                skillBase.PreInitFireObj();
            }
        }

        // One inactive "mon" pool object is borrowed only to read MonsterRun.frame. It is returned
        // with HidePushList once the spawns are done.
        ObjBase monObj = BaseObjPoolManager.NoActivePopList("mon");

        MonsterRun monr = monObj.GetComponent<MonsterRun>();
        // isGameStart is true only around the forced spawns and is reset before the extra
        // characters are added.
        PlayManager.Instance.isGameStart = true;

        for (int i = 0; i < 10; i++)
        {
            // r is a random float from 0 up to the second-to-last frame value, cut down to an int.
            // For example, with that value at 120.0, r falls between 0 and 120. It is passed as
            // the second argument of the forced spawn.
            int r = (int)(UnityEngine.Random.Range(0f, monr.frame[monr.frame.Length - 2]));
            // Each batch forces ten monsters built from one set of MonsterInform values. The three
            // batches differ only in the first, fourth, fifth and eighth arguments.
            PlayManager.Instance.CompulsionPopMonsterOnlySinglePlay(new MonsterInform(9, 0, 1f, 6.75f, 0.8f, new MySecurityFloat(200000f), new MySecurityFloat(5f), new MySecurityFloat(2.5F), 10) ,r);
        }

        for (int i = 0; i < 10; i++)
        {
            int r = (int)(UnityEngine.Random.Range(0f, monr.frame[monr.frame.Length - 2]));
            PlayManager.Instance.CompulsionPopMonsterOnlySinglePlay(new MonsterInform(12, 0, 1f, 7.25f, 1.25f, new MySecurityFloat(200000f), new MySecurityFloat(5f), new MySecurityFloat(1.75f), 10),r);
        }

        for (int i = 0; i < 10; i++)
        {
            int r = (int)(UnityEngine.Random.Range(0f, monr.frame[monr.frame.Length - 2]));
            PlayManager.Instance.CompulsionPopMonsterOnlySinglePlay(new MonsterInform(24, 0, 1f, 7.5f, 0.75f, new MySecurityFloat(200000f), new MySecurityFloat(5f), new MySecurityFloat(3.5f), 10),r);
        }

        BaseObjPoolManager.HidePushList("mon", monObj);

        // These three characters are not added to _heroCharacObjList. Their x values are offsets
        // from -53.4; for example, -53.4 + 30.8 = -22.6.
        PlayManager.Instance.PopCharacter(null, 231, new Vector3(-53.4f + 30.8f, -9.5f, 0f), true);
        PlayManager.Instance.PopCharacter(null, 205, new Vector3(-53.4f + 51f, -8.3f, 0f), true);
        PlayManager.Instance.PopCharacter(null, 116, new Vector3(-53.4f + 30.7f, 8.4f, 0f), true);

        PlayManager.Instance.isGameStart = false;
        PlayManager.Instance.isTutorialing = true;

        // Passes -200 to QuestPercentBonus, as Stage5 also does.
        PlayManager.Instance.QuestPercentBonus(-200);

        // The Arrange and ComposeChart buttons are greyed and their colliders turned off, and the
        // exit buttons under StopUI are hidden. FindChild paths must match the UI hierarchy
        // exactly.
        Transform changeArrangeBtn = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
        changeArrangeBtn.GetComponent<UICharacterSprite>().MyColor = Color.grey;
        changeArrangeBtn.GetComponent<BoxCollider2D>().enabled = false;

        Transform composeChartBtn = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_ComposeChart");
        composeChartBtn.GetComponent<UICharacterSprite>().MyColor = Color.grey;
        composeChartBtn.GetComponent<BoxCollider2D>().enabled = false;

        Transform retryExitBtn = PlayManager.Instance.UICam.transform.FindChild("StopUI").FindChild("ExitButtons");
        retryExitBtn.gameObject.SetActive(false);

        PlayManager.Instance.mainBgComp.inventoryZoneObj.SetActive(false);

        EventManager.Instance.IsCanJoinStoryZone = false;
    }

    /// <summary>
    /// Hooked to af_ComposeAction in Start. It clears isCan for every compose attempt, whatever
    /// characId is, and shows the localized refusal message.
    /// </summary>
    void DontComposeAction(ref bool isCan, int characId)
    {
        isCan = false;
        EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial499_CannotCompose"));
    }

    /// <summary>
    /// Timeline measured from Start: the move targets are set at 1.75 s, RunDialogs at 5.75 s, the
    /// follows of 131 and 105 at 6.75 s and 8.75 s, the follow stops at 12.75 s, and NextDialog
    /// runs at 23.75 s and again at 26.75 s.
    /// </summary>
    IEnumerator Start()
    {
        PlayManager.Instance.af_ComposeAction += DontComposeAction;
        PlayManager.Instance.IsNoSkip = true;

        // isBlockMove is set here and is never cleared by this class.
        PlayManager.Instance.isBlockMove = true;
        yield return new WaitForSeconds(1.75f);
        // Indices 4 and 3 refer to CharacManager's list order, not to _heroCharacObjList.
        CharacManager.Instance.characList[4].run.TargetPos = new Vector2(-34f, -3.4f);
        CharacManager.Instance.characList[3].run.TargetPos = new Vector2(11.2f, -9f);

        // FirstWave removes itself on its first call, so it reacts to one wave event only.
        PlayManager.Instance.ac_np_waveBonus += FirstWave;

		// 전투구역 연출.
		yield return new WaitForSeconds(4f);
		// Final is passed as the dialog's finish callback and is also assigned later to
		// tutoStartCallback by AllNpcOn.
		dialogMng.RunDialogs( "Stage499", Final );

        yield return new WaitForSeconds(1f);
        // Started by method name so that StopCoroutine with the same name can end it. Every later
        // restart is preceded by such a stop, so only one follow loop moves the camera at a time.
        StartCoroutine("_FollowCamToCharac", 131);
        CharacManager.Instance.characList[0].run.TargetPos = new Vector2(-39.5f, -10.1f);

        yield return new WaitForSeconds(2f);
        StopCoroutine("_FollowCamToCharac");
        StartCoroutine("_FollowCamToCharac", 105);
        CharacManager.Instance.characList[1].run.TargetPos = new Vector2(-21.2f, -3.1f);

        yield return new WaitForSeconds(4f);
        StopCoroutine("_FollowCamToCharac");
        yield return new WaitForSeconds(11f);
        NextDialog();

        yield return new WaitForSeconds(3f);
        NextDialog();
        // Each pass takes 0.5 s. It reveals hero i, places effect i % 4 on that hero, and then
        // starts following the id picked by the switch. The eight passes take 4 s in total.
        for (int i = 0; i < 8; i++)
        {
            yield return new WaitForSeconds(0.25f);
            StopCoroutine("_FollowCamToCharac");
            PlayManager.Instance.PlayGenSound();

            _heroCharacObjList[i].go.SetActive(true);
            _showGenEffects[i % 4].transform.position = _heroCharacObjList[i].tf.position;
            _showGenEffects[i % 4].SetActive(true);

            // The switch covers every value of i from 0 to 7, so the fallback of 0 is never used.
            int characId = 0;
            
            switch (i)
            {
                case 0: characId = 214;
                    break;
                case 1: characId = 202;
                    break;
                case 2: characId = 209;
                    break;
                case 3: characId = 207;
                    break;
                case 4: characId = 216;
                    break;
                case 5: characId = 204;
                    break;
                case 6: characId = 217;
                    break;
                case 7: characId = 223;
                    break;
            }

            yield return new WaitForSeconds(0.25f);
            StartCoroutine("_FollowCamToCharac", characId);
        }

        yield return new WaitForSeconds(1f);
        StopCoroutine("_FollowCamToCharac");

        yield return new WaitForSeconds(1f);
        // This loop only waits, for 8 × 0.5 = 4 s.
        for (int i = 0; i < 8; i++)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // GameClear is hooked only after the reveals have finished.
        PlayManager.Instance.ac_np_GameOverBonus += GameClear;
        yield return new WaitForSeconds(6f);
        
        (_heroCharacObjList[3].GetComponent<Run>()).TargetPos = new Vector3(-13.65f, -14.05f, 0f);

        // Hooked last. From here on, BlockGameOver decides isOk on each gameClearAction call.
        PlayManager.Instance.gameClearAction += BlockGameOver;
    }

    /// <summary>
    /// Reveals the ninth hero (index 8) on the first wave event, then calls FFF 0.25 s later by
    /// name through Invoke.
    /// </summary>
    void FirstWave(int a, int restSecs)
    {
        PlayManager.Instance.ac_np_waveBonus -= FirstWave;
        _heroCharacObjList[8].go.SetActive(true);
        Invoke("FFF", 0.25f);
    }

    /// <summary>
    /// Sends characList[5] to (-41.8, 0) and switches the camera follow to id 53, stopping any
    /// running follow first.
    /// </summary>
    void FFF()
    {
        CharacManager.Instance.characList[5].run.TargetPos = new Vector2(-41.8f, -0f);
        StopCoroutine("_FollowCamToCharac");
        StartCoroutine("_FollowCamToCharac", 53);
    }

	void GameClear(int a){
		StartCoroutine(_GameClear());
	}

	/// <summary>
	/// The character GameObjects are copied out before CharacManager's list is cleared, because
	/// after Clear that list can no longer be used to deactivate them. They are turned off only
	/// after the black cover has been up for 2 s.
	/// </summary>
	IEnumerator _GameClear(){
        List<GameObject> characList = new List<GameObject>(CharacManager.Instance.characList.Count);

        foreach (var a in CharacManager.Instance.characList)
        {
            characList.Add(a.gameObject);
        }

		// Character off.
		CharacManager.Instance.characList.Clear();
		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(0.5f);


		// next TutorialChapter.
		PlayManager.Instance.gameOverObj.SetActive(false);
        // NextDialog is signalled 2.5 s after the clear, once gameOverObj has been hidden.
        NextDialog();

        yield return new WaitForSeconds(1f);
        _blackScene.SetActive(true);
        yield return new WaitForSeconds(2f);

        foreach (GameObject charac in characList)
        {
            charac.SetActive(false);
        }

        PlayManager.Instance.mainBgComp.gameObject.SetActive(false);
        GameManager.Instance.UpdateMemory();

        // The NPCs are parented under the conversation box and kept inactive until ActiveAllOfNpc
        // shows them.
        _AllOfNpcs = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/NPCs", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
        _AllOfNpcs.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2f);
        NextDialog();
        // The next TutoStartCallback from the dialog manager will run AllNpcOn.
        tutoStartCallback = AllNpcOn;
	}

    /// <summary>
    /// Hooks ActiveAllOfNpc, signals the dialog and moves tutoStartCallback on to Final, so the
    /// next start callback ends the tutorial.
    /// </summary>
    void AllNpcOn()
    {
        dialogMng.afterConversCallback += ActiveAllOfNpc;
        NextDialog();
        tutoStartCallback = Final;
    }

    /// <summary>
    /// Removes itself first, so the NPCs are shown on one conversation end only.
    /// </summary>
    void ActiveAllOfNpc()
    {
        dialogMng.afterConversCallback -= ActiveAllOfNpc;
        _AllOfNpcs.SetActive(true);
    }

    /// <summary>
    /// Loads the light prefab at 1/16 scale and starts the move to the lobby. It can be reached as
    /// the RunDialogs finish callback or through tutoStartCallback.
    /// </summary>
    public void Final()
    {
        GameManager.Instance.LoadPrefab("Tutorial/Prefabs/IntroLight", null, Vector3.zero, Vector3.one * 0.0625f);
        StartCoroutine(_GoToLobby());
    }

    /// <summary>
    /// Waits 2.75 s, then waits on WaitUpdateTutoLevel(1) before loading "ToLobby", so the scene
    /// change follows that request.
    /// </summary>
    IEnumerator _GoToLobby()
    {
        yield return new WaitForSeconds(2.75f);
        yield return ConnectServer.Instance.WaitUpdateTutoLevel(1);
        TaldaNix.TaldaNixManager.LoadScene("ToLobby");
    }

    /// <summary>
    /// Follows the first character in CharacManager's list whose id matches. Each fixed step closes
    /// 5% of the remaining x/y gap: with the camera 20 units away it moves 1 unit, then 0.95. The
    /// loop never ends by itself and must be stopped by name.
    /// </summary>
    IEnumerator _FollowCamToCharac(int characId)
    {
        Transform camTf = PlayManager.Instance.MainCam.transform;
        PlayManager.Instance.CamMoveVec = Vector2.zero;

        Transform tf = null;

        foreach (var ccharac in CharacManager.Instance.characList)
        {
            if (ccharac.id == characId)
            {
                tf = ccharac.tf;
                break;
            }
        }

        while (true)
        {
            Vector3 camPos = camTf.position;
            Vector3 intervalPos = tf.position - camPos;
            camPos.x += intervalPos.x * 0.05f;
            camPos.y += intervalPos.y * 0.05f;

            // camPos is worked out before the wait and applied after it, through TranslateMainCam
            // rather than by setting the transform.
            yield return new WaitForFixedUpdate();
            PlayManager.Instance.TranslateMainCam(camPos);
        }
    }

    /// <summary>
    /// Read by the dialog manager's TutoStartCallback wrapper set up in Awake.
    /// </summary>
    private System.Action tutoStartCallback;

    /// <summary>
    /// Leaves isOk true only when isClear is true; every non-clear result is refused.
    /// </summary>
    void BlockGameOver(ref bool isOk, bool isClear)
    {
        if (isClear == false)
        {
            isOk = false;
            return;
        }

        isOk = true;
    }
}
