/*
 * Fills one row of a promotion chart. Slot 0 shows the character being upgraded. When the trigger
 * id is below 450, slot 1 shows the resulting target, and the remaining material icons follow,
 * each dimmed when the player lacks it. IsCanCompose is the only entry point: it trims the raw id
 * array into a display array, lays out every slot, places the row by its index and returns whether
 * every material is available. The private ff helper drops an amount entry once a currency-style
 * material has been drawn, so the material loop re-reads a shrinking array. Awake must run first,
 * because the layout uses the cached transform and button-scale component.
 */
using UnityEngine;

public class ShowComposeText : MonoBehaviour
{
    public BoxCollider2D boxCollider;
    /// <summary>
    /// Shown between the inputs and the result except in the narrow layout; it is tinted grey when
    /// the row cannot be composed.
    /// </summary>
    public UICharacterSprite equalSprite;

    public ComposeMat[] composeMats;
    public MyColorSprite typeBG;
    /// <summary>
    /// Receives slot 0's icon when every material is present, and is reset otherwise.
    /// </summary>
    public ShowCanCompose showCanCompose;

    /// <summary>
    /// Plus signs between slots; plusIdx picks the next one to show, and every sign from plusIdx
    /// onward is hidden at the end.
    /// </summary>
    public GameObject[] plus;

    //2015-01-26 버튼 눌리면 커지는 스케일값.
    private MyUIButtonScale _myUIButtonScale;
    private Transform _tf;

    private void Awake()
    {
        _tf = this.GetComponent<Transform>();
        _myUIButtonScale = this.GetComponent<MyUIButtonScale>();
    }

    /// <summary>
    /// Removes the element at index i+1 by shifting later elements left inside the passed array
    /// itself, then returns a copy one element shorter. For [497, 30, 100] with i = 0, the array
    /// becomes [497, 100, 100] and the result is [497, 100]. Callers use it to drop the amount that
    /// follows a 497, 498 or 496 entry once it has been displayed.
    /// </summary>
    private int[] ff(int i, int[] matIds)
    {
        int[] matIdsOutput = new int[matIds.Length-1];

        for (int j = i + 1; j < matIds.Length - 1; j++)//나머지 것들은 앞으로 한칸씩 땡긴다. 재료목록의 마지막 승급하는대상은 정보갱신 없이 놔둔다.
        {
            matIds[j] = matIds[j + 1];
        }
        for (int i2 = 0; i2 < matIdsOutput.Length; i2++)//리턴값 세팅.
        {
            matIdsOutput[i2] = matIds[i2];
        }

        return matIdsOutput;
    }

    /// <summary>
    /// 승급재료 목록을 보여줍니다. 현재 승급이 가능한지도 체크하게 됩니다.
    /// </summary>
    public bool IsCanCompose(int triggerId, int[] matIds, int idx)
    {
        // A null list hides the whole row and reports that nothing can be composed.
        if (matIds == null)
        {
            this.gameObject.SetActive(false);
            return false;
        }

        bool bHasExtraStat = false;

        if (matIds.Length > 1)
        {
            // Resets slot 1's text orientation, because the percentage branch below may have set
            // it to MiddleRight on an earlier call for this reused row.
            composeMats[1].firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
        }

        //마지막이 마이너스라면 그 재료는 출력에서 빼줍니다.
        int[] matIdsOutput;
        // When the final entry is negative, the display array copies everything except that last
        // id.
        if (matIds[matIds.Length - 1] < 0)
        {
            matIdsOutput = new int[matIds.Length - 1];
        }
        else if (matIds.Length > 1 &&
            matIds[matIds.Length - 2] == 496 &&                                                                              // 혈커의 혼
            triggerId != 409 && triggerId != 407)   // 유물 소환 키가 아닌 경우
        {
            // When 497 sits just before the 496 pair, both pair entries stay in the display array
            // and no percentage slot is prepared. Otherwise the last entry is a percentage, drawn
            // in slot Length-3.
            if (matIds.Length > 2 && matIds[matIds.Length - 3] == 497)        // 혈커슬라임이 있을 경우 보너스(백분율 생명력, 100% 넘을 시 즉시 회복)는 없음. 이쪽에서 배열 재구축. 초코 다람쥐코어 1개+혈커의 핵+혈커의 혼+혈커의 혼으로 빈칸이 없는 1레벨 혈커가 만들어질 수 있기 때문에 체크 필요.
            {
                matIdsOutput = new int[matIds.Length];
            }
            else
            {
                bHasExtraStat = true;

                //health percentage.
                int i2 = matIds[matIds.Length - 1];

                composeMats[matIds.Length - 3].firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleRight;
                composeMats[matIds.Length - 3].firstName.Scale = 0.704f;
                // The value shown is the last entry plus the play bonus, capped at 100: 40 with a
                // bonus of 10 reads 50%, and 95 with 10 reads 100%.
                composeMats[matIds.Length - 3].firstName.Text = Mathf.Min(100, i2 + PlayManager.Instance.item_gambleBonusPercent) + "%";
                composeMats[matIds.Length - 3].firstName.SetColor(Color.white, Color.white);

                int temp = 496;
                composeMats[matIds.Length - 3].characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(temp);
                // This slot uses 496's atlas with a sprite named by 496 * 10 rather than an
                // s_CharacNames entry.
                composeMats[matIds.Length - 3].characSprite.RemakeSprite(false, 0, (temp * 10).ToString());
                composeMats[matIds.Length - 3].gameObject.SetActive(true);

                // Drops the 496 id and its percentage from the display array, so [a, b, 496, 40]
                // becomes [a, b].
                matIdsOutput = new int[matIds.Length - 2];
            }
        }
        else
        {
            matIdsOutput = new int[matIds.Length];
        }
        for (int i = 0; i < matIdsOutput.Length; i++)//리턴값 세팅.
        {
            matIdsOutput[i] = matIds[i];
        }

        Color32 color1 = new Color32();
        Color32 color2 = new Color32();

        //받는 것을 아이디 또는 이름으로 출력조절이 가능하도록 바꾼다.
        int idCount = 0;
        // Display ids above 10000 or 1000 are cut down by integer division: 12345 becomes 123 and
        // 4567 becomes 456.
        int id = matIdsOutput[0];
        if (id > 10000) id = id / 100;
        else if (id > 1000) id = id / 10;
        bool isEvolveAble = false;
        // Ids of 400 and above, ids with no characterInform entry, and characters with EvolveExp
        // of at least 10 may evolve. Because the null test comes before EvolveExp, a missing entry
        // is never dereferenced.
        if (id >= 400 || GameManager.Instance.characterInform[id] == null ||
            GameManager.Instance.characterInform[id].EvolveExp >= 10)//성장 한바퀴만큼 경험치 찼는지(영웅이상 상위등급은 항상 강화 가능).
            isEvolveAble = true;

        //출력부 위치 조절.
        bool isNarrowLayout = false;
        float mX = 50f;
        // Trigger ids 450 to 453 use the narrow, enlarged layout. There idCount starts at 1, so
        // the final check needs one fewer material to be found.
        if (triggerId >= 450 && triggerId <= 453) //혈커의 혼보석일 경우 수량표기 바로 오른쪽에 표시.
        {
            isNarrowLayout = true;
            idCount++;
            boxCollider.offset = Vector2.right * 6.9f;
            boxCollider.size = new Vector2(13.5f, 5f);
            composeMats[0].firstName.transform.localPosition = new Vector3(6.25f, 0f, 1f);
            composeMats[0].characSprite.scale = Vector2.one * 0.61f * 1.1f;
            // Scales and button press scales are written in both branches so that a reused row
            // never keeps the other layout's values.
            _tf.localScale = Vector3.one * 1.25f;
            mX = 47f;
            _myUIButtonScale.pressedScale = Vector3.one * 1.3f;
            _myUIButtonScale.startScale = Vector3.one * 1.25f;
        }
        else
        {
            boxCollider.offset = Vector2.right * 0f;
            boxCollider.size = new Vector2(8f, 7f);
            composeMats[0].firstName.transform.localPosition = new Vector3(0f, -2.35f, -10f);
            composeMats[0].characSprite.scale = Vector2.one * 0.68f * 0.85f * 1.1f;
            _tf.localScale = Vector3.one;
            _myUIButtonScale.pressedScale = Vector3.one * 1.05f;
            _myUIButtonScale.startScale = Vector3.one * 1f;
        }

        //해당 캐릭터를 첫번째로 채워넣는다.
        {
            if (isNarrowLayout)
            {
                composeMats[0].firstName.spriteOrientation = SpriteBase.SpriteOrientation.TopLeft;
                composeMats[0].firstName.Scale = 0.82500005f;
                composeMats[0].characSprite.transform.localPosition = new Vector3(2.5f, 0f, -1f);
            }
            else
            {
                composeMats[0].firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
                composeMats[0].firstName.Scale = 0.93500006f;
                composeMats[0].characSprite.transform.localPosition = new Vector3(0f, 0f, -1f);
            }

            //람다스톤은 수량 표기가 추가된다. 
            int i = 1;
            // For 497 and 498, the next entry is an amount shown after " x". ff(0, …) then removes
            // that amount so that index 1 holds the next material.
            if (id == 497 || id == 498)
            {
                composeMats[0].firstName.Text = GameManager.Instance.GetCharacName(id) + " x" + matIdsOutput[i];
                matIdsOutput = ff(i - 1, matIdsOutput);
            }
            else
            {
                composeMats[0].firstName.Text = GameManager.Instance.GetCharacName(id);
            }
            composeMats[0].SetIdAndIdx(id, idx);
        }

        // An id in onlyOnePopedList is treated as not evolvable, whatever its experience.
        if (PlayManager.Instance.onlyOnePopedList.Contains(id))
        {
            isEvolveAble = false;
        }

        if (isEvolveAble == true)
        {
            composeMats[0].firstName.TextColor = GameManager.Instance.GetCharacGradeOneColor(id);
            composeMats[0].characSprite.MyColor = Color.white;
        }
        else
        {
            // Non-evolvable characters get red text and a darkened icon; the result branch at the
            // end recolours the icon again.
            composeMats[0].firstName.TextColor = Color.red;
            composeMats[0].characSprite.MyColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        }

        composeMats[0].characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(id);
        composeMats[0].characSprite.RemakeSprite(false, id, GameManager.Instance.s_CharacNames[id]);


        /////////////////////////////////////////////////////////////////////////
        //승급내용 출력부터는 첫째캐릭터가 케릭일때만 적용한다.
        int plusIdx = -1;
        // A trigger id below 450 is shown as the result in slot 1, and plusIdx moves to 0 so the
        // first material gets a plus sign. Otherwise materials start in slot 1 and the first one
        // has no plus before it.
        if (triggerId < 450)
        {
            //2번째는 재료창 내부에서는 출력.
            composeMats[1].firstName.Text = GameManager.Instance.GetNarrowCharacName(triggerId);

            GameManager.Instance.GetCharacGradeColor(triggerId, ref color1, ref color2);
            composeMats[1].firstName.SetColor(color1, color2);
            composeMats[1].firstName.transform.localPosition = new Vector3(0f, -2.15f, -10f);
            //각각의 아이템을 클릭했을 때 그 카테고리에 대한 검색을 수행한다.
            composeMats[1].SetIdAndIdx(triggerId, idx);

            //오른쪽엔 재료표기 이미지.
            composeMats[1].characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(triggerId);
            composeMats[1].characSprite.RemakeSprite(false, triggerId, GameManager.Instance.s_CharacNames[triggerId]);
            composeMats[1].gameObject.SetActive(true);
            composeMats[1].characSprite.MyColor = Color.white;
            composeMats[1].characSprite.transform.localPosition = Vector3.zero;
            plusIdx++;
        }

        //2015-02-13 승급 캐릭터가 승급재료를 모두 가졌는지 체크한다.
        int[] idArray = new int[4] { -1, -1, -1, -1 }; //데이터엔 -1로 되어있지만 코드상으론 -1이 자신의 캐릭터라고 표현되어있기 때문에
        int idArrayIdx = 0;
        // The trigger id always takes the first place in idArray. Each material that IsExistCharac
        // finds is appended after it, and the array is passed to every later check.
        idArray[idArrayIdx++] = triggerId;//데이터엔 중복된 캐릭터라도 캐릭터정보를 획득한 상태라면 충분하다는 식의 편집이 되어있기 때문에.


        // Shifts material slots by one when slot 1 holds the result, so material i goes to slot
        // i+1.
        int skipCount = (int)(triggerId < 450 ? 1 : 0);//보석류는 대상이 1칸이라서 스킵카운트가 붙으면 안됨.

        //승급 재료 내용을 뽑자. 중복된 캐릭터가 있는 경우 구별처리한다.(2명 존재. 3가지 재료중에서는 1,2번이 2명, 끝 번호는 무조건 재료이름또는 재료숫자.)
        for (int i = 1; i < matIdsOutput.Length; i++)
        {
            // The loop re-reads matIdsOutput.Length on every pass, because the 497, 498 and 496
            // cases shorten the array with ff after using the entry that follows them.
            bool matIdsExist = false;

            int j = matIdsOutput[i];

            int tempInt;

            MyDynamicStringSprite firstName = composeMats[i + skipCount].firstName;
            UICharacterSprite characSprite = composeMats[i + skipCount].characSprite;
            // Ids of 500 and above get a bigger icon with a smaller top-left label; lower ids get
            // a smaller icon with a centred label.
            if (j >= 500)
            {
                firstName.spriteOrientation = SpriteBase.SpriteOrientation.TopLeft;
                firstName.Scale = 0.605f;
                characSprite.scale = Vector2.one * 0.6f * 1.1f;
            }
            else
            {
                firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
                firstName.Scale = 0.748f;
                characSprite.scale = Vector2.one * 0.6f * 0.85f * 1.1f;
            }
            characSprite.transform.localPosition = Vector3.zero;

            switch (j)
            {
                // Ids 696 to 699 show shop-item text for slot 0's id rather than for j, and move
                // both labels to sit beside each other. They count as present only when idCount is
                // already above 1, and they never increase idCount.
                case 696:
                case 697:
                case 698:
                case 699:
                    firstName.Text = PlayManager.Instance.GetShopItemInformStr(id);

                    GameManager.Instance.GetCharacGradeColor(j, ref color1, ref color2);
                    firstName.SetColor(color1, color2);

                    composeMats[0].firstName.transform.localPosition = new Vector3(5f, 1.86f, -10f);
                    firstName.transform.localPosition = new Vector3(-7.7f, 0.35f, -10f);

                    characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(j);
                    characSprite.RemakeSprite(false, j, GameManager.Instance.s_CharacNames[j]);
                    composeMats[i + skipCount].gameObject.SetActive(true);

                    if (plusIdx >= 0)
                    {
                        plus[plusIdx].gameObject.SetActive(true);
                    }

                    if (idCount > 1)
                    {
                        matIdsExist = true;
                    }
                    break;
                case 497:
                case 498:
                    // The entry after 497 or 498 is the required amount; for example, [x, 497, 30]
                    // needs 30 of the matching currency, shown as a bare number.
                    tempInt = matIdsOutput[i + 1];

                    characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(j);

                    if (isNarrowLayout)
                    {
                        firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleRight;
                        firstName.transform.localPosition = new Vector3(6.35f, -1.3f, -10f);
                        firstName.Scale = 0.704f;
                        firstName.Text = string.Empty + tempInt;
                    }
                    else
                    {
                        firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
                        firstName.transform.localPosition = new Vector3(0f, -3.4f, -10f);
                        firstName.Scale = 0.748f;
                        firstName.Text = string.Empty + tempInt;
                    }

                    if (isNarrowLayout)
                    {
                        // In the narrow layout the icon is named by j * 10 and placed left of the
                        // number, shifted by one sixteenth of the label's maxX.
                        characSprite.RemakeSprite(false, j, (j * 10).ToString());
                        float hafMin = firstName.maxX * 0.0625f;
                        characSprite.transform.localPosition = firstName.transform.localPosition + new Vector3(-hafMin, 0, 1f);
                    }
                    else
                    {
                        characSprite.RemakeSprite(false, j, GameManager.Instance.s_CharacNames[j]);
                    }
                    composeMats[i + skipCount].gameObject.SetActive(true);

                    if (plusIdx >= 0)
                    {
                        plus[plusIdx].gameObject.SetActive(true);
                    }

                    if (j == 498)
                    {
                        firstName.TextColor = new Color32(168, 18, 215, 255);
                    }
                    else
                    {
                        firstName.TextColor = new Color32(188, 252, 255, 255);
                    }

                    // 498 is checked against DarkSoul and 497 against Soul; holding at least the
                    // amount marks the material present and counts it.
                    if (j == 498)//혈커린
                    {
                        if (PlayManager.Instance.DarkSoul >= tempInt)
                        {
                            matIdsExist = true;
                            idCount++;
                        }
                    }
                    else //혈커
                    {
                        if (PlayManager.Instance.Soul >= tempInt)
                        {
                            matIdsExist = true;
                            idCount++;
                        }
                    }

                    // Removes the amount so the next loop index reaches the following material:
                    // [x, 497, 30, y] becomes [x, 497, y].
                    matIdsOutput = ff(i, matIdsOutput);
                    break;
                case 496:
                    // 496 is followed by a percentage shown with a % sign; this material always
                    // counts as present.
                    tempInt = matIdsOutput[i + 1];
                    firstName.Text = tempInt + "%";

                    firstName.SetColor(Color.white, Color.white);
                    if (triggerId == 409 || triggerId == 407)
                        firstName.transform.localPosition = new Vector3(0f, -2.15f, -10f);
                    else
                        firstName.transform.localPosition = new Vector3(-5.8f, -0.8f, -10f);
                    characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(j);
                    characSprite.RemakeSprite(false, j, GameManager.Instance.s_CharacNames[j]);
                    composeMats[i + skipCount].gameObject.SetActive(true);

                    if (plusIdx >= 0)
                    {
                        plus[plusIdx].gameObject.SetActive(true);
                    }

                    //혈커눈 항상 보유중.
                    matIdsExist = true;
                    idCount++;
                    // As in the 497 case, the percentage entry is dropped after it is displayed.
                    matIdsOutput = ff(i, matIdsOutput);
                    break;

                default:
                    firstName.Scale = 0.748f;
                    firstName.Text = GameManager.Instance.GetNarrowCharacName(j);

                    GameManager.Instance.GetCharacGradeColor(j, ref color1, ref color2);
                    firstName.SetColor(color1, color2);
                    firstName.transform.localPosition = new Vector3(0f, -2.15f, -10f);
                    characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(j);
                    characSprite.RemakeSprite(false, j, GameManager.Instance.s_CharacNames[j]);
                    composeMats[i + skipCount].gameObject.SetActive(true);
                    composeMats[i + skipCount].SetIdAndIdx(j, idx);

                    if (plusIdx >= 0)
                    {
                        plus[plusIdx].gameObject.SetActive(true);
                    }

                    // IsExistCharac receives the ids matched so far; a new match is appended so it
                    // is part of the later checks.
                    if (CharacManager.Instance.IsExistCharac(j, idArray))//재료 캐릭터가 존재하는 경우.
                    {
                        matIdsExist = true;
                        idCount++;
                        idArray[idArrayIdx++] = matIdsOutput[i];
                    }
                    break;
            }
            // plusIdx advances once per material, so the next material's plus sign follows this
            // one.
            plusIdx++;

            if (matIdsExist)
            {
                characSprite.MyColor = new Color32(255, 255, 255, 255);
            }
            else
            {
                // A missing material is drawn with a dark grey icon and dark grey text.
                characSprite.MyColor = new Color32(60, 60, 60, 255);
                firstName.TextColor = new Color32(60, 60, 60, 255);
            }
        }

        //일단 위치를 구해봅시다. 2015-08-11 본인아이템 추가해서 4재료까지 가능해졌음.
        Vector3 pos = new Vector3(38f, -4f, -10f);
        // The row's x shrinks by 6.2 for each display entry beyond minusCnt. With a trigger below
        // 450, mX 50 and three entries, x = 50 - 6.2 * 2 = 37.6.
        int minusCnt = (int)(triggerId < 450 ? 1 : 2);
        int fitOneLine;
        // fitOneLine is how many rows stack vertically before the layout wraps: 2 for trigger 450,
        // 3 for 452 and 453, and 4 otherwise.
        switch (triggerId)
        {
            case 450:
                fitOneLine = 2;
                break;
            case 452:
            case 453:
                fitOneLine = 3;
                break;
            default:
                fitOneLine = 4;
                break;
        }
        pos.x = mX - 6.2f * (matIdsOutput.Length - minusCnt);

        if (idx >= fitOneLine)
            pos.x -= 18.75f;

        // Rows from idx fitOneLine onward shift left by 18.75, and from 2 * fitOneLine onward they
        // move one extra 6.9 step. With fitOneLine 4, idx 5 gives y = -4 + 6.9 * 1 = 2.9, and idx
        // 9 gives y = -4 + 6.9 * (1 + 1) = 9.8.
        int jump = (idx / fitOneLine) > 1 ? 1 : 0;
        pos.y += (6.9f) * ((idx % fitOneLine) + jump);

        this.gameObject.transform.localPosition = pos;
        if (isNarrowLayout)
        {
            // Pulling plusIdx back one makes the hiding loop below also hide the last plus sign
            // that was shown.
            plusIdx--;
            equalSprite.gameObject.SetActive(false);
        }
        else
        {
            equalSprite.gameObject.SetActive(true);
        }

        // startMatsIdx is the first unused slot: the display length, plus one when slot 1 holds
        // the result.
        int startMatsIdx = (triggerId < 450) ? matIdsOutput.Length + 1 : matIdsOutput.Length;

        //20150819 혈커의 것과 전투훈련의 키는 하나의 재료만 소모됩니다. 재료 하나짜리로 표기하려면 정렬된 배열의 3번째 이후부터는 안 읽는다고 가정했을 때, 이렇게 넣어두면 됩니다.
        if (id >= 410 && id <= 425)
        {
            // Ids 410 to 425 use slot 3 for a level label. The level comes from classLevel for 410
            // to 419 and from gradeLevel for 420 to 425, and the slot's icon is moved 1000 units
            // right so only the text shows.
            startMatsIdx++;
            composeMats[3].gameObject.SetActive(true);          //혈커의 줄 마지막 칸 비우기용으로 출력 배열+1함.
            composeMats[3].characSprite.transform.localPosition = Vector3.right * 1000f;

            MyDynamicStringSprite firstName = composeMats[3].firstName;
            firstName.Scale = 0.68f;
            int num = (id < 420) ? PlayManager.Instance.classLevel[id - 410] : PlayManager.Instance.gradeLevel[id - 420];
            firstName.spriteOrientation = SpriteBase.SpriteOrientation.MiddleCenter;
            firstName.Text = Localization.Get("@Lv") + num;
            firstName.TextColor = new Color(1f, 1f, 1f, 0.85f);
            firstName.transform.localPosition = new Vector3(-15.79f, -1.3f, -10f);
        }

        //쓰지 않는 재료통은 숨겨준다.
        for (int i = startMatsIdx; i < composeMats.Length; i++)
        {
            composeMats[i].gameObject.SetActive(false);
        }

        for (int i = plusIdx; i < plus.Length; i++)
        {
            plus[i].SetActive(false);
        }
        //////////////////////////////////////////True false는 구해보자.
        //true false는 해당 캐릭터의 재료가 모두 존재하는지이다. 멀쩡한 재료 갯수(matIdsOutput.Length-1)와 조사된 갯수가 같은지를 판단한다.
        bool materialExist = (idCount >= (matIdsOutput.Length - 1)) && isEvolveAble;

        // materialExist compares idCount with the length of the shortened display array minus its
        // first entry, so a display array [x, y, z] needs an idCount of at least 2. The percentage
        // slot is then reactivated and placed beside slot 1's icon in world space, with its own
        // icon set left of the label.
        if (bHasExtraStat)
        {
            composeMats[matIds.Length - 3].gameObject.SetActive(true);
            MyDynamicStringSprite firstName = composeMats[matIds.Length - 3].firstName;
            firstName.transform.position = composeMats[1].characSprite.transform.position + new Vector3(-1f, 0, -1f);

            float hafMin = firstName.maxX * 0.0625f;
            composeMats[matIds.Length - 3].characSprite.transform.localPosition = firstName.transform.localPosition + new Vector3(-hafMin, 0, 1f);
            if (materialExist == false)
            {
                composeMats[matIds.Length - 3].characSprite.MyColor = new Color32(60, 60, 60, 255);
                firstName.TextColor = new Color32(60, 60, 60, 255);
            }
        }

        // On success, slot 0's icon goes to showCanCompose and everything is bright. On failure
        // the icon is dark red when the character cannot evolve, or grey with a darkened name when
        // only materials are missing.
        if (materialExist)
        {
            showCanCompose.Show(composeMats[0].characSprite);
            equalSprite.MyColor = Color.white;
            composeMats[0].characSprite.MyColor = Color.white;
            return true;
        }
        else
        {
            showCanCompose.Reset();
            equalSprite.MyColor = new Color32(60, 60, 60, 255);
            if (isEvolveAble == false)
            {
                composeMats[0].characSprite.MyColor = new Color32(128, 0, 0, 255);
            }
            else
            {
                composeMats[0].characSprite.MyColor = new Color32(60, 60, 60, 255);
                composeMats[0].firstName.TextColor *= new Color(0.2f, 0.2f, 0.2f, 1f);
            }
            return false;
        }
    }
}
