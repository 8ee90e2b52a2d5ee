/*
 * Opens the lobby's character information window and fills it for one character id.
 * ShowCharacInform checks that the character's data exists, shows a connecting overlay and starts
 * the _ShowCharacInform coroutine on LobbyManager. That coroutine fills the stats, evolve stage,
 * skills, buy buttons and composition materials, then removes the overlay and activates the
 * window. Skill text goes through SetSkillInform, which uses InsertColorToNumber and the two Find
 * helpers to color numbered placeholders and insert evolve bonuses before string.Format. The
 * static GetNeedExp and GetEvolveLevel helpers turn evolve experience into stages 0 to 4. Init
 * must run in the Lobby scene first, because it looks up the window that every other method uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 로비에서 캐릭터 도감을 엶.
public class CharacBookLobby : LobbyStage
{
    public GameObject characterWindow;

    /// <summary>
    /// Init assigns this only when the current scene is Lobby. ShowCharacInform, _ShowCharacInform
    /// and ShutDownCharacInform use it without a null check.
    /// </summary>
    [HideInInspector]
    public CharacInformWindow characInformWindow;

    public UIGrid characGrid;

    /// <summary>
    /// Set to true while _ShowCharacInform fills the window. It is cleared when filling fails to
    /// produce a Character or when ShutDownCharacInform runs.
    /// </summary>
    public bool isShowingCharacInform;
    /// <summary>
    /// Holds the id given to the most recent _ShowCharacInform. It is stored before any checks, so
    /// it is set even if the window then fails to open.
    /// </summary>
    public int lastShowedCharacId;

    private GameObject[] _characCards;
    private GameObject[] _lockCover;
    /// <summary>
    /// Holds the name of the attack clip loaded for the last shown character. The next showing
    /// passes this name to PlayManager.CollectAudioClip before it loads the new character's clip.
    /// </summary>
    private string _atkClipName;
    /// <summary>
    /// Filled by reference through PlayManager.GetAudioClip and played by _PlayAttackSound.
    /// </summary>
    private AudioClip _atkAudioClip;
    /// <summary>
    /// Holds the attackTiming of the last shown character. _PlayAttackSound uses it to delay the
    /// attack sound.
    /// </summary>
    private int _attackTimingIdx;

    /// <summary>
    /// Holds the id of the skill whose icon was requested last. It is passed with the next icon
    /// request. Only Init resets it to -1, so the value carries over from one window showing to the
    /// next.
    /// </summary>
    private int _preSkillId = -1;

    /// <summary>
    /// Init sets this singleton and OnDestroy clears it. Instance returns null before Init and
    /// after destruction.
    /// </summary>
    private static CharacBookLobby _instance = null;
    public static CharacBookLobby Instance
    {
        get { return _instance; }
    }

    public override void OnDestroy()
    {
        // Cleared first so that Instance never returns a destroyed stage.
        _instance = null;

        DestroyLink.Play(this);
    }

    // Initializes the instance.
    public override void Init()
    {
        _instance = this;
        // After the reset, the first icon request following Init reports -1 as the previous skill
        // id.
        _preSkillId = -1;

        // 다른 UI에서 UIRoot를 가져다 쓰기 때문에 현재 State가 Lobby가 아니라면 하지 않음
        if(TaldaNix.TaldaNixManager.IsScene("Lobby") == false)
            return;

        // The window is hidden right after lookup. It stays closed until a _ShowCharacInform run
        // finishes filling it.
        characInformWindow = LobbyManager.Instance.characInformWindow.GetComponent<CharacInformWindow>();
        characInformWindow.gameObject.SetActive(false);
    }

    public override void Enter()
    {

    }

    public override void Leave()
    {

    }

    public override void Update()
    {
    }

    #region functions

    /// <summary>
    /// Cuts the float's default text to at most four characters and makes sure very short results
    /// have a decimal part. For example, 2.3456 becomes "2.34" and 5 becomes "5.0", while 12.5
    /// stays "12.5". The text also depends on the formatting culture of float.ToString.
    /// </summary>
    public string GetFloatStringFromFloat(float value)
    {
        string floatString = value.ToString();

        if(floatString.Length >= 5)
        {
            floatString = floatString.Remove(4);
        }
        else if(floatString.Length <= 1)
            floatString += ".0";

        // A cut can leave a trailing dot. For example, 123.45 is cut to "123." and this step
        // shortens it to "123".
        if(floatString[floatString.Length - 1] == '.')
        {
            floatString = floatString.Remove(3);
        }

        return floatString;
    }

    /// <summary>
    /// Chooses the sound and the follow-up action in _ShowCharacInform. getSoulStone and newCharac
    /// play the success sound. rankUp hands off to CharacLobby.ShowCharacRankUp and does not
    /// activate the window. newCharac also opens openedCharacWindow and shows the character in
    /// color even when it is not owned.
    /// </summary>
    public enum CharacInformType { getSoulStone, rankUp, newCharac, none };

    /// <summary>
    /// 캐릭터 정보창을 엽니다.
    /// </summary>
    /// <param name="characId">캐릭터 ID</param>
    /// <param name="isCanBuy">캐릭터를 구매 가능한 상태인가?</param>
    public void ShowCharacInform(int characId, bool isCanBuy, CharacInformType informType = CharacInformType.none, int plusExp = 0, System.Action callback = null)
    {
        // The callback is stored on the window before the data check. When the character has no
        // data, the callback is invoked at once and nothing else happens: no overlay and no
        // coroutine.
        characInformWindow.lobbyPopupCallback = callback;

        if(GameManager.Instance.characterInform[characId] == null)
        {
            if(characInformWindow.lobbyPopupCallback != null)
            {
                characInformWindow.lobbyPopupCallback();
            }
            return;
        }

        // The overlay shown here is removed by the coroutine, either on its early exit or after it
        // has filled the window.
        ConnectServer.Instance.ShowConnecting_NoBlack();

        // The coroutine runs on LobbyManager, so it depends on that object staying active rather
        // than on this stage.
        LobbyManager.Instance.StartCoroutine(_ShowCharacInform(characId, isCanBuy, informType, plusExp));
    }

    /// <summary>
    /// Fills every part of the window for characId and then opens it. Two try blocks log and
    /// swallow failures. If the first block fails before it gets the Character component, the
    /// overlay is removed and the window stays closed. A failure in the second block is only
    /// logged, and the window still opens.
    /// </summary>
    private IEnumerator _ShowCharacInform(int characId, bool isCanBuy, CharacInformType informType = CharacInformType.none, int plusExp = 0)
    {
        lastShowedCharacId = characId;

        // Waits one frame after the overlay is shown before any filling starts.
        yield return null;

        switch(informType)
        {
            case CharacInformType.getSoulStone:// 이미 얻은 캐릭터를 가챠로 한 번 더 뽑아 보유석을 얻음
                LobbySoundManager.Instance.PlaySuccessSound();
                break;
            case CharacInformType.newCharac:// 이 캐릭터를 처음 얻음
                LobbySoundManager.Instance.PlaySuccessSound();
                break;
        }

        CharacInformWindow ciw = null;
        CharacterInform cInform = null;
        Character charac = null;
        bool isHavingCharac = false;
        int grade = 0;

        // On the first showing no clip has been loaded yet, so there is nothing to hand back.
        if(_atkClipName != null)
        {
            PlayManager.Instance.CollectAudioClip(_atkClipName);
        }
        // The timing index and the clip are replaced together. ShowAttack then always plays the
        // sound of the character shown last.
        _attackTimingIdx = GameManager.Instance.characterInform[characId].attackTiming.Value;
        _atkClipName = PlayManager.Instance.GetCharacAtkAudioClipName(characId);
        PlayManager.Instance.GetAudioClip(ref _atkAudioClip, _atkClipName, true);

        ciw = characInformWindow;
        // 정보창 초기화.
        ciw.OnShutDownSkillInform();
        cInform = GameManager.Instance.characterInform[characId];
        // 스킬 관련 초기화.
        ciw.skillNames = new string[4];
        ciw.skillInforms = new string[4];
        // 버튼 초기화.
        ciw.characBuyItem[0].gameObject.SetActive(false);
        ciw.characBuyItem[1].gameObject.SetActive(false);
        
        isShowingCharacInform = true;

        grade = GameManager.Instance.GetCharacGrade(characId);

        // Splits cumulative experience into progress within the current stage. For example,
        // evolveExp 45 gives stage 2 (30 ≤ 45 < 100), a stage span of 100 − 30 = 70 and current
        // progress of 45 − 30 = 15, so the gauge is set to 15/70.
        int evolveExp = cInform.EvolveExp;
        int evolveLevel = GetEvolveLevel(evolveExp);

        int showMaxEvolveExp = GetNeedExp(evolveLevel + 1) - GetNeedExp(evolveLevel);
        int showCurEvolveExp = evolveExp - GetNeedExp(evolveLevel);

        // Ownership uses the same threshold as GetNeedExp(1), so owning a character means its
        // evolve stage is 1 or higher.
        isHavingCharac = evolveExp >= 10 ? true : false;

        // The Character component is taken from the preview only as the last step of this block.
        // Any exception before that leaves charac null, and the check after the catch closes the
        // flow.
        try
        {
            ciw.attribute.spriteName = "attribute" + cInform.attribute.Value;
            ciw.attribute.MakePixelPerfect();
            ciw.evolveExpGage.value = (float)showCurEvolveExp / (float)showMaxEvolveExp;

            if(plusExp > 0)
            {
                // When experience was just added, the label uses NGUI color tags to show the
                // progress, the span and the added amount "(+plusExp)" in separate colors.
                ciw.evolveExpLabel.text = "[" + "00ff96" + "]" + showCurEvolveExp + "[" + "ffffff" + "]/" + showMaxEvolveExp + "[" + "00ff96" + "]" + " (+" + plusExp + ")";
            }
            else
            {
                ciw.evolveExpLabel.text = showCurEvolveExp + "/" + showMaxEvolveExp;
            }
            
            ciw.evolveLevel.spriteName = "grade_" + GetEvolveLevelString(evolveExp);
            ciw.evolveLevel2.spriteName = ciw.evolveLevel.spriteName;
            ciw.classBg.spriteName = "bg_CharacCard" + cInform.classType.Value;
            ciw.classBg.transform.localScale = Vector3.one * 1.25f;
            ciw.character.CharacName = GameManager.Instance.s_CharacNames[characId];
            // A character that is not owned is shown as a black, disabled silhouette. A newly
            // obtained character is shown in color even if its experience is still below the
            // ownership threshold.
            if(isHavingCharac || informType == CharacInformType.newCharac)
            {
                ciw.character.SetColor(Color.white);
                ciw.character.enabled = true;
            }
            else
            {
                ciw.character.SetColor(Color.black);
                ciw.character.enabled = false;
            }
            // Lowers the sprite by 0.5 × 1.75 = 0.875 of its sprite height.
            ciw.character.transform.localPosition = Vector3.down * ciw.character.spriteSize.y * 0.5f * 1.75f;

            // The attack bonus is a percentage of the base, rounded. For example, a base of 100
            // with a 15 bonus gives 115, and the label becomes "115(+15)".
            int atkPowerAmount = Mathf.RoundToInt(cInform.attackPower.Value + ((cInform.attackPower.Value * PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.atkPower)) * 0.01f));
            // The attack-rate value is divided by (100 + bonus)/100, so a bonus makes it smaller.
            // For example, 60 with a bonus of 20 gives 60 / 1.2 = 50.
            int atkRateAmount = Mathf.RoundToInt(cInform.attackRate.Value  / ((100f + (PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.atkRate))) * 0.01f));
            // The critical bonus is added as flat points, not as a percentage of the base.
            float criAmount = cInform.criticalPercent.Value + (PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.criPercent));
            float runSpeedAmount = cInform.speed.Value + ((cInform.speed.Value * PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.runSpeed)) * 0.01f);
            float atkRangeAmount = cInform.attackRange_F.Value + ((cInform.attackRange_F.Value * PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.atkRange)) * 0.01f);

            //공격력
            ciw.statusLabels[0].text = atkPowerAmount.ToString();
            if(atkPowerAmount > cInform.attackPower.Value)
            {
                ciw.statusLabels[0].text += "[00ff96](+" + (atkPowerAmount - cInform.attackPower.Value).ToString("0") + ")";
            }

            //공격 주기
            float atkRateFrame = atkRateAmount;
            // Displays 60 divided by the rate value. A rate of 50 shows 1.2. Against an original
            // rate of 60, which shows 1.0, the suffix shows about +0.2. The suffix appears only
            // when the rate value went down.
            ciw.statusLabels[1].text = GetFloatStringFromFloat(60f / atkRateFrame);

            float oriAtkRateFrame = cInform.attackRate.Value;
            // 증가한 경우.
            if (atkRateFrame < oriAtkRateFrame)
            {
                ciw.statusLabels[1].text += "[00ff96](+" + GetFloatStringFromFloat((60f / atkRateFrame) - (60f / oriAtkRateFrame)) + ")";
            }

            //사정거리
            ciw.statusLabels[2].text = Mathf.RoundToInt(atkRangeAmount * 10f).ToString();
            if(atkRangeAmount > cInform.attackRange_F.Value)
            {
                ciw.statusLabels[2].text += "[00ff96](+" + Mathf.RoundToInt((atkRangeAmount - cInform.attackRange_F.Value) * 10f) + ")";
            }

            //치명타율
            ciw.statusLabels[3].text = criAmount + "%";
            if(criAmount > cInform.criticalPercent.Value)
            {
                ciw.statusLabels[3].text += "[00ff96](+" + (criAmount - cInform.criticalPercent.Value).ToString("0") + "%)";
            }

            //이동속도
            ciw.statusLabels[4].text = Mathf.RoundToInt(runSpeedAmount * 100f).ToString();
            if(runSpeedAmount > cInform.speed.Value)
            {
                ciw.statusLabels[4].text += "[00ff96](+" + Mathf.RoundToInt((runSpeedAmount - cInform.speed.Value) * 100f) + ")";
            }

            ciw.classNameLabel.text = string.Format(Localization.Get("@CharacClassSuffix"), GameManager.Instance.GetCharacName(cInform.classType.Value));
            // Each highlight is set 50 units wider than its label, so it follows the length of the
            // localized text.
            ciw.classNameLight.localSize = new Vector2(ciw.classNameLabel.localSize.x + 50, 90);
            ciw.classNameLight.transform.localPosition = Vector3.right * ciw.classNameLabel.localSize.x * 0.5f;
            ciw.characNameLabel.text = GameManager.Instance.GetCharacName(characId);
            ciw.nameLight.localSize = new Vector2(ciw.characNameLabel.localSize.x + 50, 95);
            ciw.characInformLabel.text = GetCharacInformString(characId);

            // The first grade entries are turned on and the rest are turned off. This clears stars
            // left over from a previously shown character.
            for(int i = 0; i < grade; ++i)
            {
                ciw.grades[i].gameObject.SetActive(true);
            }
            for(int i = grade; i < ciw.grades.Length; ++i)
            {
                ciw.grades[i].gameObject.SetActive(false);
            }

            // 진화 단계별 능력치 정보 표기.
            for(int i = 0; i < 4; ++i)
            {
                // At stage 0, all four rows are hidden as "? ? ?". Otherwise row i describes stage
                // i + 1 and is tinted pale if that stage is reached and red if it is not. For
                // example, at stage 2, rows 0 and 1 are pale and rows 2 and 3 are red.
                if(evolveLevel <= 0)
                {
                    ciw.evolveStrings[i].color = Color.white;
                    ciw.evolveStrings[i].text = "? ? ?";
                }
                else
                {
                    ciw.evolveStrings[i].text = GetEvolveLevelStatus(characId, i + 1);
                    if(evolveLevel > i)
                    {
                        ciw.evolveStrings[i].color = new Color32(246, 246, 222, 255);
                    }
                    else
                    {
                        ciw.evolveStrings[i].color = Color.red;
                    }
                }
            }
            // 캐릭터 오브젝트에 캐릭터 정보 저장.
            charac = ciw.character.GetComponent<Character>();
            // The id is stored on the preview's Character before that component is handed to
            // AuthorizeAbillity below.
            charac.id = characId;
        }
        catch(System.Exception e)
        {
            // The "11" and "22" prefixes tell which of the two try blocks failed.
            Debug.LogError("11 ShowCharacInform, cId= " + characId + "! \n" + e);
        }

        // Without the character object nothing else can be filled in, so the overlay is removed
        // and the window is not opened.
        if(charac == null)
        {
            isShowingCharacInform = false;
            ConnectServer.Instance.ShutdownConnecting();
            yield break;
        }

        // 스킬 정보가 캐릭터에 포함되어 있다면 지우고 다시 기다림.
        bool isHavedSkill = false;
        // Skill components left from the previous showing are passed to their Destroyed method.
        // Two frames are waited only when at least one was found, before abilities are granted
        // again and the components are read again.
        foreach(D0_SkillBase sb in charac.GetComponents<D0_SkillBase>())
        {
            if(sb == null)
                continue;
            isHavedSkill = true;
            sb.Destroyed(sb, false);
        }
        if(isHavedSkill)
        {
            yield return null;
            yield return null;
        }

        // 보유 유닛에게 스킬을 부여함.
        PlayManager.Instance.AuthorizeAbillity(charac);
        
        // The pointer indexes the four skill slots. Skills beyond the fourth are skipped, and
        // their text and icon are not filled.
        int pointer = 0;
        // 캐릭터에 저장된 스킬 정보를 정보창에 띄움.
        foreach(D0_SkillBase sb in charac.GetComponents<D0_SkillBase>())
        {
            if(pointer >= ciw.skillNames.Length)
                continue;
            sb.UpdateSkillInformValue();
            ciw.skillNames[pointer] = sb.mySkillInform.skillName;
            ciw.skillInforms[pointer] = SetSkillInform(characId, sb);

            // Skill id, slot and previous id are passed as arguments, so the atlas callback uses
            // this iteration's values even if it runs after pointer and _preSkillId have changed.
            System.Action<int, int, int> closure = (sbSkillId, stPointer, preSkillId) =>
            {
                GameManager.Instance.GetSkillIconAtlas(sbSkillId, preSkillId, delegate(UIAtlas atlas)
                {
                    ciw.skillIcons[stPointer].atlas = atlas;
                    // The sprite name is looked up in s_CharacNames with the skill id as the
                    // index.
                    ciw.skillIcons[stPointer].spriteName = GameManager.Instance.s_CharacNames[sbSkillId];
                    ciw.skillIcons[stPointer].localSize = new Vector2(150f, 150f);
                    ciw.skillIcons[stPointer].enabled = true;
                });
            };
            closure(sb.SkillId, pointer, _preSkillId);

            // Each icon request receives the id of the skill requested before it.
            _preSkillId = sb.SkillId;

            ++pointer;
        }
        // 스킬 아이콘 빈 칸을 없앰.
        for(int i = pointer; i < 4; ++i)
        {
            ciw.skillIcons[i].enabled = false;
        }

        try
        {
            //현재보유중이면
            ciw.characBuyItem[0].transform.localPosition = new Vector3(500f, -214f, 0f);
            // Ownership is checked before isCanBuy, so an owned character always shows the
            // disabled "has character" button.
            if(isHavingCharac)
            {
                ciw.characBuyItem[0].GetComponent<BoxCollider>().enabled = false;
                ciw.characBuyItem[0].bgSprite.color = new Color(0.5f, 0.5f, 0.5f);
                ciw.characBuyItem[0].shapeSprite.enabled = false;
                ciw.characBuyItem[0].priceLabel.text = string.Empty;
                ciw.characBuyItem[0].informLabel.text = Localization.Get("@HasCharac");
                ciw.characBuyItem[0].informLabel.transform.localPosition = Vector3.left * ciw.characBuyItem[0].informLabel.localSize.x * 0.5f;
                ciw.characBuyItem[0].gameObject.SetActive(true);
                ciw.characBuyItem[1].gameObject.SetActive(false);
            }
            //캐릭터를 획득할 수 있는 조건을 충족했으면
            else if(isCanBuy)
            {
                ciw.characBuyItem[0].GetComponent<BoxCollider>().enabled = true;
                ciw.characBuyItem[0].bgSprite.color = Color.white;
                ciw.characBuyItem[0].shapeSprite.enabled = true;

                // Each price carries its currency in its size. A value of 200000000 or more is
                // powder, 100000000 or more is jewel, and anything smaller is gold. The offset is
                // removed before display, so 100000500 shows as 500 jewels.
                int[] prices = GameManager.Instance.GetCharacBuyPrice(characId);
                for(int i = 0; i < prices.Length; ++i)
                {
                    int price = prices[i];

                    if(price >= 200000000)
                    {
                        price -= 200000000;
                        ciw.characBuyItem[i].priceLabel.text = string.Format(Localization.Get("@SomeCount"), price);
                        LobbyManager.Instance.SetPriceIconLabel(RewardType.powder, ref ciw.characBuyItem[i].shapeSprite, ref ciw.characBuyItem[i].priceLabel);
                        ciw.characBuyItem[i].priceType = RewardType.powder;
                    }
                    else if(price >= 100000000)
                    {
                        price -= 100000000;
                        ciw.characBuyItem[i].priceLabel.text = string.Format(Localization.Get("@SomeCount"), price);
                        LobbyManager.Instance.SetPriceIconLabel(RewardType.jewel, ref ciw.characBuyItem[i].shapeSprite, ref ciw.characBuyItem[i].priceLabel);
                        ciw.characBuyItem[i].priceType = RewardType.jewel;
                    }
                    else
                    {
                        ciw.characBuyItem[i].priceLabel.text = string.Format(Localization.Get("@SomeGold"), price);
                        LobbyManager.Instance.SetPriceIconLabel(RewardType.gold, ref ciw.characBuyItem[i].shapeSprite, ref ciw.characBuyItem[i].priceLabel);
                        ciw.characBuyItem[i].priceType = RewardType.gold;
                    }

                    ciw.characBuyItem[i].informLabel.text = Localization.Get("@BuyBtnSuffix");

                    // Centers the row of icon, 5-unit gap, price and text. For example, widths of
                    // 40, 60 and 100 give a total of 205 and place the icon at −102.5, the price
                    // at −102.5 + 45 = −57.5 and the text at −57.5 + 60 = 2.5.
                    float iconLength = ciw.characBuyItem[i].shapeSprite.localSize.x;
                    float priceLength = ciw.characBuyItem[i].priceLabel.localSize.x;
                    float informLength = ciw.characBuyItem[i].informLabel.localSize.x;

                    ciw.characBuyItem[i].shapeSprite.transform.localPosition = Vector3.left * (iconLength + priceLength + informLength + 5f) * 0.5f;
                    ciw.characBuyItem[i].priceLabel.transform.localPosition = ciw.characBuyItem[i].shapeSprite.transform.localPosition + Vector3.right * (5f + iconLength);
                    ciw.characBuyItem[i].informLabel.transform.localPosition = ciw.characBuyItem[i].priceLabel.transform.localPosition + Vector3.right * priceLength;
                }

                // Two prices put the buttons at 275 and 725. One price keeps the single button at
                // 500. An empty price list leaves both buttons inactive from the reset at the
                // start.
                if(prices.Length > 1)
                {
                    ciw.characBuyItem[0].transform.localPosition = new Vector3(275f, -214f, 0f);
                    ciw.characBuyItem[1].transform.localPosition = new Vector3(725f, -214f, 0f);
                    ciw.characBuyItem[0].gameObject.SetActive(true);
                    ciw.characBuyItem[1].gameObject.SetActive(true);
                }
                else if(prices.Length > 0)
                {
                    ciw.characBuyItem[0].gameObject.SetActive(true);
                }
            }
            else
            {
                // A character that cannot be bought gets the same disabled grey button as an owned
                // one, but with the error message.
                ciw.characBuyItem[0].GetComponent<BoxCollider>().enabled = false;
                ciw.characBuyItem[0].bgSprite.color = new Color(0.5f, 0.5f, 0.5f);
                ciw.characBuyItem[0].shapeSprite.enabled = false;
                ciw.characBuyItem[0].priceLabel.text = string.Empty;
                ciw.characBuyItem[0].informLabel.text = Localization.Get("@BuyCharacErrorMessage");
                ciw.characBuyItem[0].informLabel.transform.localPosition = Vector3.left * ciw.characBuyItem[0].informLabel.localSize.x * 0.5f;
                ciw.characBuyItem[0].gameObject.SetActive(true);
                ciw.characBuyItem[1].gameObject.SetActive(false);
            }
            // Both buttons receive the id even when one of them is hidden.
            ciw.characBuyItem[0].characId = characId;
            ciw.characBuyItem[1].characId = characId;

            List<int> matList = new List<int>();

            /// 조합식에 사용될 캐릭터로 표기함.
            int[][][] composeChart = ComposeChartManager.Instance.composeChart;

            bool isFind = false;
            for(int i = 0; i < composeChart.Length && isFind == false; ++i)
            {
                for(int j = 0; j < composeChart[i].Length; ++j)
                {
                    if(composeChart[i][j] == null)
                        continue;
                    // 캐릭터를 찾았다면 똑같이 맞춰줌.
                    if(composeChart[i][j][0] == characId)
                    {
                        matList.Add(i);
                        bool isDarkSoul = false;
                        for(int k = 1; k < composeChart[i][j].Length; ++k)
                        {
                            int val = composeChart[i][j][k];
                            if(val == 498)
                            {
                                isDarkSoul = true;
                                continue;
                            }
                            else if(val < 0)
                            {
                                break;
                            }
                            if(isDarkSoul)
                            {
                                isDarkSoul = false;
                                val += 49800;
                            }
                            matList.Add(val);
                        }
                        isFind = true;
                        break;
                    }
                }
            }

            // 조합에 사용되는 캐릭터의 아이콘 표기.
            ciw.composeMatIcons[0].characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(characId);
            ciw.composeMatIcons[0].characIcon.spriteName = GameManager.Instance.s_CharacNames[characId];

            ciw.composeMatIcons[0].nameLabel.text = string.Empty;

            // 후보창의 길이를 조정.            
            ciw.composeMatBg.localSize = new Vector2(310 + 170 * matList.Count, ciw.composeMatBg.localSize.y);
            ciw.composeMatBg.transform.localPosition = Vector3.down * 63f;

            // Slot 0 shows the character itself, and list element i fills slot i + 1.
            for(int i = 0; i < matList.Count; ++i)
            {
                int matid = matList[i];
                // 다크
                if(matid >= 49800)
                {
                    // A value of 49800 or more shows the icon of id 498, with the remainder as its
                    // label. For example, 49803 is labeled "3".
                    ciw.composeMatIcons[i + 1].characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(498);
                    ciw.composeMatIcons[i + 1].characIcon.spriteName = GameManager.Instance.s_CharacNames[498];
                    ciw.composeMatIcons[i + 1].characIcon.color = Color.white;
                    ciw.composeMatIcons[i + 1].nameLabel.text = (matid - 49800).ToString();

                    ciw.composeMatIcons[i + 1].nameLabel.color = Color.white;
                }
                // 일반 캐릭터.
                else
                {
                    ciw.composeMatIcons[i + 1].characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(matid);
                    ciw.composeMatIcons[i + 1].characIcon.spriteName = GameManager.Instance.s_CharacNames[matid];

                    ciw.composeMatIcons[i + 1].nameLabel.text = string.Empty;

                    // A material whose evolve experience is below 10 is greyed and labeled with
                    // the "no character" text. Id 408 is never greyed.
                    if(matid != 408 && GameManager.Instance.characterInform[matid].EvolveExp < 10)
                    {
                        ciw.composeMatIcons[i + 1].characIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        ciw.composeMatIcons[i + 1].nameLabel.text = Localization.Get("@NoCharac");
                        ciw.composeMatIcons[i + 1].nameLabel.color = Color.gray;
                    }
                    else
                    {
                        ciw.composeMatIcons[i + 1].characIcon.color = Color.white;
                    }
                }
            }

            // Slot visibility follows the list length n. When n is 0, every slot after 0 and every
            // plus icon is hidden. When n is 1, only slot 1 is shown. Otherwise slots 1 to n and
            // plus icons 0 to n − 2 are shown, and the rest are hidden. Plus icon k belongs to
            // slot k + 2.
            if(matList.Count == 0)
            {
                for(int i = 1; i < ciw.composeMatIcons.Length; ++i)
                    ciw.composeMatIcons[i].gameObject.SetActive(false);
                for(int i = 2; i < ciw.composeMatIcons.Length; ++i)
                {
                    ciw.composeMatIcons[i].gameObject.SetActive(false);
                    ciw.plusIcon[i - 2].SetActive(false);
                }
            }
            else if(matList.Count <= 1)
            {
                for(int i = 1; i < 2; ++i)
                    ciw.composeMatIcons[i].gameObject.SetActive(true);
                for(int i = 2; i < ciw.composeMatIcons.Length; ++i)
                {
                    ciw.composeMatIcons[i].gameObject.SetActive(false);
                    ciw.plusIcon[i - 2].SetActive(false);
                }
            }
            else
            {
                for(int i = 1; i < 2; ++i)
                    ciw.composeMatIcons[i].gameObject.SetActive(true);

                for(int i = 2; i <= matList.Count; ++i)
                {
                    ciw.composeMatIcons[i].gameObject.SetActive(true);
                    ciw.plusIcon[i - 2].SetActive(true);
                }

                for(int i = matList.Count + 1; i < ciw.composeMatIcons.Length; ++i)
                {
                    ciw.composeMatIcons[i].gameObject.SetActive(false);
                    ciw.plusIcon[i - 2].SetActive(false);
                }
            }

            switch(informType)
            {
                // A rank-up is shown by CharacLobby, and the window is then left inactive at the
                // end of this coroutine.
                case CharacInformType.rankUp: // 진화부상치가 증가한 경우.
                    CharacLobby.Instance.ShowCharacRankUp(characId, evolveLevel);
                    break;
                case CharacInformType.newCharac: // 새로운 캐릭터의 경우.
                    CharacLobby.Instance.characWindow.openedCharacWindow.Show(grade, cInform.classType.Value, characId);
                    break;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("22 ShowCharacInform, cId= " + characId + "! \n" + e);
        }
        
        // One more frame passes before the overlay is removed and the window is shown.
        yield return null;
        ConnectServer.Instance.ShutdownConnecting();

        if(informType != CharacInformType.rankUp)
        {
            characInformWindow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 캐릭터 정보창을 닫습니다.
    /// </summary>
    public void ShutDownCharacInform()
    {
        isShowingCharacInform = false;

        Character charac;

        // Removes the skill components that _ShowCharacInform attached to the preview, the same
        // way the next showing would, before hiding the window.
        charac = characInformWindow.character.GetComponent<Character>();
        foreach(D0_SkillBase sb in charac.GetComponents<D0_SkillBase>())
        {
            if(sb == null)
                continue;
            sb.Destroyed(sb, false);
        }

        characInformWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the cumulative experience needed to reach each stage: 0, 10, 30, 100 and 254. Any
    /// level above 4 also returns 254.
    /// </summary>
    public static int GetNeedExp(int evolveLevel)
    {
        switch(evolveLevel)
        {
            case 0:
                return 0;
            case 1:
                return 10;
            case 2:
                return 30;
            case 3:
                return 100;
            case 4:
                return 254;
            default:
                return 254;
        }
    }

    /// <summary>
    /// Maps experience to a stage using the GetNeedExp thresholds. For example, 9 gives 0, 10 gives
    /// 1, 99 gives 2, 100 gives 3 and 254 or more gives 4. Negative experience gives 0.
    /// </summary>
    public static int GetEvolveLevel(int exp)
    {
        if(exp < GetNeedExp(1))
        {
            return 0;
        }
        else if(exp < GetNeedExp(2))
        {
            return 1;
        }
        else if(exp < GetNeedExp(3))
        {
            return 2;
        }
        else if(exp < GetNeedExp(4))
        {
            return 3;
        }

        return 4;
    }

    /// <summary>
    /// Uses the same thresholds as GetEvolveLevel and returns "-", "C", "B", "A" or "S".
    /// _ShowCharacInform builds the "grade_" sprite name from this letter.
    /// </summary>
    public static string GetEvolveLevelString(int exp)
    {
        if(exp < GetNeedExp(1))
        {
            return "-";
        }
        else if(exp < GetNeedExp(2))
        {
            return "C";
        }
        else if(exp < GetNeedExp(3))
        {
            return "B";
        }
        else if(exp < GetNeedExp(4))
        {
            return "A";
        }
        else
        {
            return "S";
        }
    }

    /// <summary>
    /// Gives the same letters by stage number instead of experience. Any value other than 0 to 3,
    /// including a negative one, returns "S".
    /// </summary>
    public static string GetEvolveLevelStringWithLevel(int level)
    {
        if(level == 0)
        {
            return "-";
        }
        else if(level == 1)
        {
            return "C";
        }
        else if(level == 2)
        {
            return "B";
        }
        else if(level == 3)
        {
            return "A";
        }
        else
        {
            return "S";
        }
    }

    /// <summary>
    /// Reads the tab-separated line for the given stage (1 to 4, index evolveLevel − 1) from
    /// PlayerData. The line holds a buff target, a buff type and a value, and is turned into text
    /// by GetEvolveBufText. A parse failure throws to the caller, which in _ShowCharacInform lands
    /// in its catch.
    /// </summary>
    public static string GetEvolveLevelStatus(int characId, int evolveLevel)
    {
        if(PlayerData.Instance.evolveLevelStatusString[characId] == null)
        {
            return "? ? ?";
        }

        string[] splitedString = PlayerData.Instance.evolveLevelStatusString[characId][evolveLevel - 1].Split('\t');

        return PlayerData.Instance.GetEvolveBufText((EvolveBuffTarget)int.Parse(splitedString[0]), (EvolveBuffType)int.Parse(splitedString[1]), float.Parse(splitedString[2]));
    }

    /// <summary>
    /// Returns the index of the first '{' whose next character parses to numberIdx, or −1. Only
    /// that one character is compared, so "{12}" matches numberIdx 1. A '{' at the very end, or one
    /// followed by a non-digit, throws inside the try and is skipped.
    /// </summary>
    int FindSINumberStartPos(System.Text.StringBuilder sb, int numberIdx)
    {
        // 시작 포인트 찾기.
        int sbLength = sb.Length;
        for(int i = 0; i < sbLength; ++i)
        {
            if(sb[i] == '{')
            {
                try
                {
                    char numChar = sb[i + 1];
                    if(int.Parse(numChar.ToString()) == numberIdx)
                    {
                        return i;
                    }
                }
                catch
                {

                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the index just past the first '}' at or after findStartIdx, or −1 when no '}'
    /// follows.
    /// </summary>
    int FindSINumberEndPos(System.Text.StringBuilder sb, int findStartIdx, int numberIdx)
    {
        int sbLength = sb.Length;
        for(int i = findStartIdx; i < sbLength; ++i)
        {
            if(sb[i] == '}')
            {
                return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Wraps placeholder idx in an orange NGUI color tag and its "[-]" closer, and leaves pointer
    /// just after the closer. For example, "Deals {0} dmg" becomes "Deals [ff7d0a]{0}[-] dmg". The
    /// end search starts 8 characters past the opening tag, and pointer ends at 20, where the
    /// caller inserts its bonus text.
    /// </summary>
    bool InsertColorToNumber(ref System.Text.StringBuilder sb, int idx, out int pointer)
    {
        // 시작 포인트 찾기.
        pointer = FindSINumberStartPos(sb, idx);

        if(pointer < 0)
        {
            return false;
        }
        else
        {
            sb.Insert(pointer, "[ff7d0a]");
            pointer = FindSINumberEndPos(sb, pointer + 8, idx);
            if(pointer < 0)
            {
                return false;
            }
            else
            {
                sb.Insert(pointer, "[-]");
                pointer = pointer + 3;
            }
        }

        return true;
    }

    /// <summary>
    /// For each parameter i whose value changed through evolution, colors placeholder {i} and
    /// inserts "(original ±difference)" right after it. Finally it formats the text with paramNums.
    /// It returns an empty string when there is no skill or no skill info.
    /// </summary>
    string SetSkillInform(int characId, D0_SkillBase skillBase)
    {
        if(skillBase == null || skillBase.mySkillInform == null)
        {
            return string.Empty;
        }

        Srlz_SkillInform sInform = skillBase.mySkillInform;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(sInform.informStr);

        System.Text.StringBuilder sbSign;
        int pointer;
        float oriValue = 0f;
        // 파라미터 값을 변경해야 하는가 확인.
        for(int i = 0; i < sInform.paramTypes.Length; ++i)
        {
            Srlz_SkillInform.ParamType pType = sInform.paramTypes[i];

            switch(pType)
            {
                // 스킬 사용 횟수의 변화를 확인함.
                case Srlz_SkillInform.ParamType.atkCount:
                    // 진화에 의한 변화가 있는 경우.
                    if(Mathf.RoundToInt(skillBase.BasePercent.Value) < Mathf.CeilToInt(skillBase.OriginPercent.Value))
                    {
                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                            break;

                        sbSign = new System.Text.StringBuilder("(");
                        sbSign.Append(Mathf.CeilToInt(skillBase.OriginPercent.Value).ToString("0"));
                        sbSign.Append("[00ff96]-");
                        sbSign.Append((Mathf.CeilToInt(skillBase.OriginPercent.Value) - skillBase.BasePercent.Value).ToString("0"));
                        sbSign.AppendFormat("[-])");
                        sb.Insert(pointer, sbSign.ToString());
                    }
                    break;
                // 도트 데미지의 변화를 확인.
                case Srlz_SkillInform.ParamType.dotDamage:
                    // 진화에 의한 변화가 있는 경우.
                    if(PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.skill_ContinueDam) > 1f)
                    {
                        // Recovers the original damage from the shown value and the percentage
                        // bonus. For example, 120 with a bonus of 20 gives 120 / 1.2 = 100, and
                        // "(100+20)" is inserted. The bonus must exceed 1 for anything to be
                        // shown.
                        float oriDotDamage = (float)sInform.paramNums[i] / (1f + (PlayerData.Instance.EvolveStats(characId, (int)EvolveBuffType.skill_ContinueDam) * 0.01f));
                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                            break;

                        sbSign = new System.Text.StringBuilder("(");
                        sbSign.Append(Mathf.RoundToInt(oriDotDamage).ToString());
                        sbSign.Append("[00ff96]+");
                        sbSign.Append(Mathf.RoundToInt((float)sInform.paramNums[i] - oriDotDamage).ToString());
                        sbSign.AppendFormat("[-])");
                        sb.Insert(pointer, sbSign.ToString());
                    }
                    break;
                // 넉백의 변화를 확인함.
                case Srlz_SkillInform.ParamType.fixMagicAtk:
                case Srlz_SkillInform.ParamType.fixPhysicAtk:
                case Srlz_SkillInform.ParamType.percentMagicAtk:
                case Srlz_SkillInform.ParamType.percentPhysicAtk:
				case Srlz_SkillInform.ParamType.hpPerNormal:
				case Srlz_SkillInform.ParamType.hpPerBoss:
                // Uses the first ISkillAttack that shares this skill's info. hpPerBoss and the two
                // fixed types compare attack power, and the other types compare attack percent. A
                // difference of 0.01 or less breaks out of the loop without inserting anything,
                // and a failed insertion moves on to the next component.
                foreach(ISkillAttack isa in skillBase.GetComponents(typeof(ISkillAttack)))
                {
                    if(isa.MySkillInform == skillBase.mySkillInform)
                    {
                        float attackValue;
						if(pType == Srlz_SkillInform.ParamType.hpPerBoss || pType == Srlz_SkillInform.ParamType.fixMagicAtk || pType == Srlz_SkillInform.ParamType.fixPhysicAtk)
                        {
                            attackValue = isa.BaseAtkPower - isa.OriginAtkPower;
                            // 진화에 의한 변화가 있는 경우.
                            if(attackValue <= 0.01f)
                                break;// IEnumerator, foreach를 쓰는 경우.

                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                                    continue;

                            sbSign = new System.Text.StringBuilder("(");
                            oriValue = isa.OriginAtkPower;
                            //고정 넉백
							if(pType == Srlz_SkillInform.ParamType.hpPerBoss)
                            {
                                sbSign.Append(oriValue.ToString("0.0"));
                            }
                            else//체력에 비례한 넉백
                            {
                                sbSign.Append(Mathf.RoundToInt(oriValue).ToString());
                            }
                        }
                        else
                        {
                            attackValue = isa.BaseAtkPercent - isa.OriginAtkPercent;
                            // 진화에 의한 변화가 있는 경우.
                            if(attackValue <= 0.01f)
                                break;// IEnumerator, foreach를 쓰는 경우.

                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                                    continue;

                            sbSign = new System.Text.StringBuilder("(");
                            oriValue = isa.OriginAtkPercent;
                            // % 데미지
							if(pType == Srlz_SkillInform.ParamType.hpPerBoss)
                            {
                                sbSign.Append(oriValue.ToString("0.0"));
                            }
                            else// 체력에 비례한 데미지
                            {
                                sbSign.AppendFormat("{0}%", Mathf.RoundToInt(oriValue));
                            }
                        }
                        // hpPerBoss differences are shown with one decimal and fixed ones as whole
                        // numbers. hpPerNormal is shown as a percent with one decimal, and the
                        // other percent types as whole percents.
                        sbSign.Append("[00ff96]+");
						if(pType == Srlz_SkillInform.ParamType.hpPerBoss || pType == Srlz_SkillInform.ParamType.fixMagicAtk || pType == Srlz_SkillInform.ParamType.fixPhysicAtk)
                        {
							if(pType == Srlz_SkillInform.ParamType.hpPerBoss)
                            {
                                sbSign.Append(attackValue.ToString("0.0"));
                            }
                            else
                            {
                                sbSign.Append(attackValue.ToString("0"));
                            }
						}
						else if(pType == Srlz_SkillInform.ParamType.hpPerNormal)
                        {
                            sbSign.AppendFormat("{0:F1}%", attackValue);
                        }
                        else
                        {
                            sbSign.AppendFormat("{0:0}%", attackValue);
                        }
                        sbSign.AppendFormat("[-])");
                        sb.Insert(pointer, sbSign.ToString());
                        break;// IEnumerator, foreach를 쓰는 경우.
                    }
                }
                break;
                // 스킬 세기의 변화를 확인함.
                case Srlz_SkillInform.ParamType.percent:
                    // An original below 10 is shown with one decimal. The difference keeps one
                    // decimal only when it is below 10 and more than 0.1 away from a whole number.
                    // For example, a difference of 2.4 gives |24 − 20| = 4 > 1, so it shows "2.4",
                    // while 3.05 shows "3".
                    if(skillBase.BasePercent > skillBase.OriginPercent)
                    {
                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                            break;

                        sbSign = new System.Text.StringBuilder("(");
                        if(skillBase.OriginPercent.Value < 10f)
                        {
                            sbSign.Append(skillBase.OriginPercent.Value.ToString("0.0"));
                        }
                        else
                        {
                            sbSign.Append(skillBase.OriginPercent.Value.ToString("0"));
                        }
                        sbSign.Append("[00ff96]+");
                        oriValue = skillBase.BasePercent.Value - skillBase.OriginPercent.Value;
                        // 0.1자리가 넘어가는 수치 표기일 경우 0.1자리까지 표기함.
                        if(oriValue < 10f && Mathf.Abs(oriValue * 10f - Mathf.Round(oriValue) * 10f) > 1f)
                        {
                            sbSign.Append(oriValue.ToString("0.0"));
                        }
                        else
                        {
                            sbSign.Append(oriValue.ToString("0"));
                        }
                        sbSign.AppendFormat("[-])");
                        sb.Insert(pointer, sbSign.ToString());
                    }
                    break;
                // 스킬 쿨타임의 변화를 확인함.
                case Srlz_SkillInform.ParamType.coolTime:
                // Cooldowns are divided by 60 before display, and the text appears only when the
                // original exceeds the current value by more than 0.1. For example, 600 and 480
                // give 10 and 8, and "(10-2)" is inserted. The loop ends after the first component
                // with the same skill id whose cooldown dropped.
                foreach(D0_CooltimeSkillBase csb in skillBase.GetComponents<D0_CooltimeSkillBase>())
                {
                    if(skillBase.SkillId != csb.SkillId)
                        continue;

                    float baseValue = csb.BaseCooltime.Value / 60f;
                    float originValue = csb.OriginCooltime.Value / 60f;

                    if(originValue > baseValue + 0.1f)
                    {
                        if(InsertColorToNumber(ref sb, i, out pointer) == false)
                            continue;

                        sbSign = new System.Text.StringBuilder("(");

                        if(originValue < 10f && Mathf.Abs(originValue * 10f - Mathf.Round(originValue) * 10f) > 1f)
                        {
                            sbSign.Append(originValue.ToString("0.0"));
                        }
                        else
                        {
                            sbSign.Append(originValue.ToString("0"));
                        }
                        sbSign.Append("[00ff96]-");
                        oriValue = originValue - baseValue;
                        if(oriValue < 10f && Mathf.Abs(oriValue * 10f - Mathf.Round(oriValue) * 10f) > 1f)
                        {
                            sbSign.Append(oriValue.ToString("0.0"));
                        }
                        else
                        {
                            sbSign.Append(oriValue.ToString("0"));
                        }
                        sbSign.AppendFormat("[-])");
                        sb.Insert(pointer, sbSign.ToString());
                    }
                    break;
                }
                break;
            }
        }

        // The color tags and bonus text contain no braces, so only the original {i} placeholders
        // are replaced.
        return string.Format(sb.ToString(), sInform.paramNums);
    }

    /// <summary>
    /// 해당 캐릭터 스프라이트가 공격을 하도록 합니다.
    /// </summary>
    /// <param name="characSprite"></param>
    public void ShowAttack(LobbyCharacSprite characSprite)
    {
        // A disabled sprite plays neither the attack nor the sound.
        if(characSprite.enabled == false)
            return;

        // The sound coroutine runs on LobbyManager and starts together with the attack, then waits
        // until the hit moment.
        LobbyManager.Instance.StartCoroutine(_PlayAttackSound());
        characSprite.Attack(0);
    }

    IEnumerator _PlayAttackSound()
    {
        // The delay grows by 0.6 / 4.5 seconds per timing step, minus 0.1, and is clamped at 0.
        // For example, index 3 gives 0.4 − 0.1 = 0.3 s, and index 0 gives 0.
        float waitTime = 0.6f / 4.5f * _attackTimingIdx - 0.1f;
        if(waitTime < 0f)
            waitTime = 0f;

        yield return new WaitForSeconds(waitTime);

        // Plays the clip loaded by the most recent _ShowCharacInform, whatever character the
        // sprite shows.
        LobbySoundManager.Instance.seAudio.PlayOneShot(_atkAudioClip);
    }

    private string GetCharacInformString(int characId)
    {
        // Looks up the key "@CharacDesc" followed by the id and returns an empty string when it is
        // missing, so no raw key text reaches the label.
        if(Localization.Exists("@CharacDesc" + characId))
            return Localization.Get("@CharacDesc" + characId);
        else
            return string.Empty;
    }
    #endregion
}
