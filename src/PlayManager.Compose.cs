/*
 * Carries out a compose request for a character and runs the helpers around it. ComposeCharacter
 * takes a request array whose first entry is the result id and the rest are materials. It pays
 * soul costs and sells one matching character per material id, then rolls for success. It then
 * branches on the result id: a random character of a chosen grade, a soul or dark-soul payout, a
 * class or grade upgrade, a soul gamble, a shop purchase, or rebuilding the target character as
 * the new id. The same partial class also has the colour-tag builders, the pooled character-word
 * popups (CharacWordAwake must run before them), the shop item info text, and a one-second
 * coroutine that shows average damage over the last five seconds.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Text;    // StringBuilder
using System;     // Exception

using System.Threading; // thread


public partial class PlayManager : ManagerBase
{


    ///<summary>
    ///<para>tempMats[0] is ID of Result of Compose.</para><para>tempMats[1-] is ID of Mats.</para>
    ///</summary>
    public void ComposeCharacter(Character charac, int triggerId, int[] tempMats, int idx = 0)
    {
        if (charac == null) return;

        try
        {
            // The request is copied because the material loop below shifts entries in place to
            // drop value slots, and the caller's array must stay unchanged.
            int[] mats = new int[tempMats.Length];
            for (int i = 0; i < mats.Length; i++) mats[i] = tempMats[i];

            int studId = mats[0]; // the idx 0 is a compose result id
            /* Option actions */
            if (af_ComposeAction != null)
            {
                bool canCompose = true;
                // An optional hook can veto the compose by clearing canCompose; returning here
                // happens before any material is consumed.
                af_ComposeAction(ref canCompose, studId);

                if (!canCompose) return;
            }


            // mats_ln counts only the material entries after the result id, and it shrinks as
            // value slots are removed.
            int mats_ln = mats.Length - 1;

            bool isOrnament = false;
            bool destroyOr = false; // true means destrying charac.. so need Sell()!!
            // Large ids carry a mode. For example, 12345 becomes 123 with destroyOr set, so the
            // target is sold at the end; 4321 becomes 432 as an ornament, and 532 is popped later.
            if (studId > 10000)
            {
                studId = studId / 100;
                destroyOr = true;
            }
            else if (studId > 1000)
            {
                studId = (int)(studId * 0.1f);
                isOrnament = true;
            }


            int previousCharId = charac.id;
            List<Character> characList = CharacManager.Instance.characList;


            int darkSoulVal = 0;
            int bonusGambleValBySoul = 100;
            int lackOfIngredient = 0;

            // For soul and dark-soul results, mats[1] is the amount paid out, not a material, so
            // the scan starts one entry later.
            if (studId == 497 || studId == 498) lackOfIngredient = 1;

            /********************************
            * Check have ingredient 
            ********************************/
            for (int i = lackOfIngredient; i < mats_ln; i++)
            {
                // Each entry is either a character id to consume or a currency marker (496, 497,
                // 498) followed by its value in the next slot.
                int matId = mats[i + 1];

                if (matId == 496 || matId == 497 || matId == 498)
                {
                    int val = mats[i + 2];

                    if (matId == 497) AddSoul(-val);
                    else if (matId == 498)
                    {
                        AddDarkSoul(-val);
                        darkSoulVal = val;
                    }
                    else bonusGambleValBySoul = val;


                    // Removes the value slot by shifting later entries left. For example, [R, 498,
                    // 5, 300] becomes [R, 498, 300, 300] with mats_ln 2, so the next pass reads
                    // 300 as a material and skips the value 5.
                    for (int k = i + 2; k < mats_ln; k++) // num + 2 is a val
                    {
                        mats[k] = mats[k + 1];
                    }
                    mats_ln--;
                    continue;
                }

                Character sameCharac = null;

                // Only the first matching character is sold for each material entry, and the
                // target itself and clones are never taken, so a duplicate id in the request
                // consumes two separate characters.
                for (int k = 0; k < characList.Count; k++)
                {
                    if (characList[k].id == matId && characList[k] != charac &&
                        characList[k].IsContain(Character.CharacType.Clone) == false)
                    {
                        sameCharac = characList[k];
                        break;
                    }
                }
                if (sameCharac != null) sameCharac.Sell(true);
            }

            bool isSuccess;

            int bonusGamble;
            // Results coming from characters 407 to 409 get no item bonus. Otherwise the chance is
            // the item bonus plus the soul bonus, which defaults to 100 unless a 496 entry set it.
            if (previousCharId == 407 || previousCharId == 408 || previousCharId == 409) bonusGamble = 0;
            else bonusGamble = item_gambleBonusPercent;
            if (myRan.Ran(0, 100) < bonusGamble + bonusGambleValBySoul) isSuccess = true;
            else isSuccess = false;

            if (charac.tf == gamblerTf)
            {
                // The delegate is copied to a local before the null check and the call.
                Action<int, int> tryGambleInvoker = ac_np_TryGamble;
                if (tryGambleInvoker != null)
                    tryGambleInvoker(studId, isSuccess ? 1 : 0);
            }

            /* 조합성공리스트에 조합했을때 몇번했는지 추가 */
            int currentval = 0;
            // This count grows on every attempt that gets this far, whether the roll below
            // succeeds or fails.
            if (_composeSuccessList.TryGetValue(studId, out currentval)) _composeSuccessList[studId] = currentval + 1;
            else _composeSuccessList.Add(studId, 1);

            // Ids 440 to 445 are handled as 400 to 405, so both ranges give the same grade gamble.
            if (studId >= 440 && studId <= 445) studId -= 40;

            switch (studId)
            {
                case 401:
                case 402:
                case 403:
                case 404:
                case 405:    // when you gambled a fragment of Gold
                    PlayPercentSound(isSuccess);
                    if (isSuccess == true)
                    {
                        // The grade is the id minus 400. For example, 403 draws a random character
                        // of grade 3.
                        studId = GetRandomCharacId(myRan, studId - 400);
                    }
                    else
                    {
                        EventManager.Instance.ShowInformToScreenCenter(null, s_FailGamble);
                        if (previousCharId == 450)
                        {
                            // When the failed request came from character 450, the dark soul paid
                            // for it is refunded with probability
                            // item_receiveJewelPercentWhenFailGamble. That value is compared
                            // against a roll between 0 and 1 in steps of 0.001.
                            if (myRan.Ran(0, 1000) * 0.001f < item_receiveJewelPercentWhenFailGamble)
                            {
                                AddDarkSoul(darkSoulVal);
                                EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@ReturnDarkSoul"));
                            }
                        }

                        if (characUI.isActive) EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);

                        // For triggers 407 and 409, a failure still goes on to sell the target
                        // character. Other triggers stop here and keep it.
                        if (triggerId == 407 || triggerId == 409)
                            destroyOr = true;
                        else return;
                    }
                    break;

                case 428:   // when you gambled a mythical jem chip. It can be character who is more than 3 Unique
                case 429:   // Or It can be character more then 4 normal
                    PlayPercentSound(isSuccess);
                    if (isSuccess == true)
                    {
                        // First picks a grade (2 or 3 for 428, always 4 for 429), then draws a
                        // random character id of that grade.
                        studId = GetRandomGradeFromGamble(studId);
                        studId = GetRandomCharacId(myRan, studId);
                    }
                    else
                    {
                        EventManager.Instance.ShowInformToScreenCenter(null, s_FailGamble);
                        if (previousCharId == 450)
                        {
                            if (myRan.Ran(0, 1000) * 0.001f < item_receiveJewelPercentWhenFailGamble)
                            {
                                AddDarkSoul(darkSoulVal);
                                EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@ReturnDarkSoul"));
                            }
                        }

                        if (characUI.isActive) EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);
                        return;
                    }
                    break;



                case 497:
                case 498:
                    PlayPercentSound(isSuccess);
                    if (isSuccess == true)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb = Color2WordColorStr(sb,
                            GameManager.Instance.GetCharacGradeOneColor(studId));
                        sb.Append(GameManager.Instance.GetCharacName(studId));
                        sb.Append(" ");
                        if (mats == null || mats.Length < 1)
                        {
                            Debug.LogError("Compose Lack of Mat Len!");
                            return;
                        }
                        // mats[1] is the unshifted amount slot kept by lackOfIngredient; it is
                        // both shown and credited.
                        sb.Append(string.Format(Localization.Get("@SomeCount"), mats[1]));
                        EventManager.Instance.ShowInformToScreenCenter(null, sb.ToString(), s_Received);

                        if (studId == 497) AddSoul(mats[1]);
                        else AddDarkSoul(mats[1]);
                    }
                    break;


                case 410:
                case 411:
                case 412:
                case 413:
                case 414:
                case 415:
                case 416:
                case 417:      // Up Class B ALL
                    PlayPercentSound(isSuccess); // if false, gareupgrade is some meaningless.
                    if (isSuccess)
                    {
                        // classType runs from 0 to 7. The new price is start price plus unit price
                        // times the new level; for example, start 100, unit 50 and level 3 give
                        // 250, which is written into entry idx of chart row 451.
                        int classType = studId - 410;

                        classLevel[classType]++;
                        int price = ComposeChartManager.Instance.classUpgrade_StartPrice +
                            ComposeChartManager.Instance.classUpgrade_UnitPrice * classLevel[classType];
                        ComposeChartManager.Instance.composeChart[451][idx][2] = price;

                        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);

                        // Every character of the upgraded class is refreshed, so its stats pick up
                        // the new level.
                        for (int i = 0; i < characList.Count; i++)
                            if (characList[i].classType == classType)
                                characList[i].ShowLevelUpAndUpdateData();


                        if (DefineManager.IsPvp) Singleton<PvpManager>.Instance.SendClassLvUp(classType, classLevel[classType]);
                    }
                    // Upgrades return on both outcomes, so the target character is never rebuilt
                    // or sold.
                    return;
                case 420: case 421: case 422: case 423: case 424: case 425:
                    PlayPercentSound(isSuccess);
                    if (isSuccess)
                    {
                        int gradeType = studId - 420;
                        gradeLevel[gradeType]++;
                        ComposeChartManager.Instance.UpdateGradeUpgradePrice(gradeType);

                        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);

                        for (int i = 0; i < characList.Count; i++)
                            if (characList[i].grade == gradeType + 1)
                                characList[i].ShowLevelUpAndUpdateData();


                        if (DefineManager.IsPvp) Singleton<PvpManager>.Instance.SendGradeLvUp(gradeType, gradeLevel[gradeType]);
                    }
                    return;


                case 430: case 431:
                    PlayPercentSound(isSuccess);
                    // 430 and 431 read entries 2 and 3 of chart row 450 for their price.
                    int idxInchart = studId - 428;
                    int price430 = ComposeChartManager.Instance.composeChart[450][idxInchart][2];
                    if (isSuccess)
                    {
                        // 430 lowers both bounds by 0.25. For example, price 100 with min 0.5 and
                        // max 1.0 rolls between -50 and 100 for 431, and between -25 and 75 for
                        // 430.
                        float min430 = studId == 430 ? minSoulGambleVal.Value - 0.25f : minSoulGambleVal.Value;
                        float max430 = studId == 430 ? maxSoulGambleVal.Value - 0.25f : maxSoulGambleVal.Value;
                        int randomVal = myRan.Ran((int)(-price430 * min430), (int)(price430 * max430));
                        // A loss is capped at the current Soul, so the balance cannot go below
                        // zero.
                        if (Soul + randomVal < 0) randomVal = -Soul;

                        // An optional hook can replace the rolled amount; its result is what gets
                        // shown and added.
                        if (ac_np_SoulGamble != null) randomVal = ac_np_SoulGamble(randomVal, price430);
                        StringBuilder sb = new StringBuilder();
                        sb = Color2WordColorStr(sb, new Color32(128, 255, 255, 255));
                        sb.Append(string.Format(Localization.Get("@SomeSoul"), Mathf.Abs(randomVal)));
                        if (randomVal >= 0) EventManager.Instance.ShowInformToScreenCenter(s_ToGamble, sb.ToString(), s_Received);
                        else EventManager.Instance.ShowInformToScreenCenter(s_ToGamble, sb.ToString(), s_Lost);
                        AddSoul(randomVal);
                    }
                    else
                    {
                        EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@InGameFailGamble2"));
                    }
                    return;

                default:
                    // Ids of 500 and above are shop purchases. They never rebuild the character
                    // and return on both outcomes.
                    if (studId >= 500)
                    {
                        if (isSuccess)
                        {
                            switch (StageManager.Instance.mainSkillType)
                            {
                                case StageManager.MainSkillType.SecretShop:
                                    if (Singleton<SecretShopManager>.Instance != null &&
                                        Singleton<SecretShopManager>.Instance.ProccessBuy(studId, idx))
                                    {
                                        // This reads tempMats, the unshifted caller array, and
                                        // credits its third entry only when the secret shop
                                        // reports a completed buy.
                                        AddSoul(tempMats[2]);
                                    }
                                    break;

                                default:
                                    if (Singleton<LuckShopManager>.Instance != null)
                                        Singleton<LuckShopManager>.Instance.ProccessBuy(studId, idx);
                                    break;
                            }
                        }

                        return;
                    }
                    else
                    {
                        // A failed roll for an ordinary result id leaves the character untouched.
                        if (isSuccess == false)
                        {
                            return;
                        }
                    }
                    break;
            }

            Vector2 previousPos = charac.myPos; // 바로 뷰어가 Sell() 호출하기 때문에 임시로 벡터 할당

            /*****************************
			 * Make New Received Charac
			 *****************************/
            if (destroyOr == true)
            {
                // In destroy mode the target is sold and no new character is built.
                charac.Sell(true);
            }
            else if (isOrnament == true)
            {
                // Ornament results pop a separate character with id offset by 100, one map row
                // above, and the target is kept.
                PopCharacter(s_ToGamble, studId + 100, Vector3.up * _mapIntervalY);
            }
            else
            {
                /***********************
				 * Compose Success
				 ***********************/
                if (studId < 500) composeCount[studId]++;

                // The same Character object is reused: its skills and ornament are stripped, it is
                // moved out of the inventory if it was there, and then it is reinitialised with
                // the new id's data.
                CharacterInform charInform = characterInform[studId];

                MakeCleanCharacter(charac);

                // The portal move happens before ReInitStat so the character enters the main area
                // before it takes the new stats.
                if (charac.run != null && charac.run.MyLocation == Location.inventoryZone)
                    SendToPortal(PortalType.Inven_2_Main, charac);

                charac.ReInitStat(studId, charInform, true);


                /**********
				 * Update UI 
				 **********/
                if (statusUI.isActive)
                {
                    if (characUI.isActive)
                    {
                        if (destroyOr == false && isOrnament == false)
                        {
                            characUI.Init(false, charac);
                            characUI.Invoke("UpdateInform", 0.01f); // Local Client's Updating
                        }
                        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);
                    }
                    statusUI.UpdateProfile(charac);
                }

                ShowCharacWord(studId);

                /* Get Bonus func. It has no meaning right now. */
                if (ac_np_ComposeBonus != null) ac_np_ComposeBonus(charac, previousCharId);

                /*
                 If PVP Situation, pass this to Each Client. 
                */
                if (DefineManager.IsPvp)
                {
                    // In PvP, the other clients get the character's privateIdx and new id so they
                    // can repeat the change.
                    Singleton<PvpManager>.Instance.SendComposeCharac(charac.privateIdx, studId);
                }
            }


            PlayComposeSound();

            // The level-up effect is drawn five sorting steps below the character and scaled by
            // grade. For example, grade 3 gives 0.5 + 0.3 = 0.8. It is placed at the position
            // saved before any Sell.
            showLevelUpOb.GetComp<SortingOrder>(s_SortingOrder).SetSortingOrder(charac.myAnimation.SortingOrder - 5);
            showLevelUpOb.tf.localScale = Vector3.one * (0.5f + (0.1f * charac.grade));
            showLevelUpOb.tf.position = previousPos;
            showLevelUpOb.go.SetActive(true);



            // Ids in onlyOneList are recorded once produced, which lets other code know they
            // already exist.
            if (onlyOneList.Contains(studId)) onlyOnePopedList.Add(studId);
        }

        catch (Exception e)
        {
            // Any exception inside the compose is logged with the character id, trigger and
            // request length, and is not rethrown.
            if (charac == null) Debug.LogError("Compose Err = " + charac + ", triggerId = " + triggerId + ", tempMatCount = " + tempMats.Length + "\n" + e);
            else Debug.LogError("Compose Err = cId =" + charac.id + ", triggerId = " + triggerId + ", tempMatCount = " + tempMats.Length + "\n" + e);
        }
    }

    /// <summary>
    /// Deactivates each non-null skill on the character and removes its Ornament component, so a
    /// rebuilt character keeps nothing from its old identity.
    /// </summary>
    public void MakeCleanCharacter(Character charac)
    {
        for (int i = 0; i < charac.SkillBases.Length; i++)
        {
            D0_SkillBase sb = charac.SkillBases[i];
            if (sb == null) continue;

            // Toggled skills deactivate.
            sb.Destroyed(sb, false);
        }

        if (charac.GetComp<Ornament>(s_Ornament) != null)
            Destroy(charac.GetComp<Ornament>(s_Ornament));
    }

    /// <summary>
    /// ran lies from 0 to 100 in steps of 0.1. For 428, a roll below 50 gives grade 2 and the rest
    /// give grade 3. Every other id gives grade 4.
    /// </summary>
    public int GetRandomGradeFromGamble(int resultId)
    {
        float ran = myRan.Ran(0, 1000) * 0.1f;

        if (resultId == 428)
        {
            if (ran < 50) return 2;
            else return 3;
        }
        else
        {
            return 4;
        }
    }




    /// <summary>
    /// Draws ids from the grade's range, including maxNumber because of the +1, until one has
    /// character data. Id 75 is always skipped. The loop only ends if the range holds at least one
    /// such id.
    /// </summary>
    public int GetRandomCharacId(MyRan argmyRan, int grade)
    {
        int baseVal, maxNumber;
        GameManager.Instance.GetCharacGradeNumberMinMax(grade, out baseVal, out maxNumber);

        while (true)
        {
            int value = argmyRan.Ran(baseVal, maxNumber + 1);
            if (value == 75) continue;
            if (characterInform[value] != null) return value;
        }
    }


    /// <summary>
    /// Each read returns the current value and advances the counter, so every access hands out a
    /// new id.
    /// </summary>
    public int CharacIdPointer
    {
        get { return _characIdPointer++; }
    }

    public int MonIdPointer
    {
        get { return _monIdPointer++; }
    }

    public int MaxCharacExistCount
    {
        // The secured value is created with 0 on first use by either accessor.
        get
        {
            if (_maxCharacExistCount == null) _maxCharacExistCount = new MySecurityInt(0, MySecurity.MySecurityType.maxCharacCount);
            return _maxCharacExistCount.Value;
        }
        set
        {
            if (_maxCharacExistCount == null) _maxCharacExistCount = new MySecurityInt(0, MySecurity.MySecurityType.maxCharacCount);
            _maxCharacExistCount.Value = value;

            // Only the upper bound is clamped; the on-screen counter shows the stored, clamped
            // value.
            if (_maxCharacExistCount.Value > MAX_CHARAC_COUNT)
                _maxCharacExistCount.Value = MAX_CHARAC_COUNT;
            if (ShowCharMaxCount != null) ShowCharMaxCount.UpdateNumber(false, _maxCharacExistCount.Value);
        }
    }

    void ShowRange()
    {
        _showRange.GetComponent<MeshRenderer>().enabled = true;
    }




    /// <summary>
    /// Appends an "[rrggbb]" tag in lowercase hex, padding each channel to two digits and ignoring
    /// alpha; for example, (128, 255, 255) gives "[80ffff]". It returns the same builder it was
    /// given.
    /// </summary>
    public StringBuilder Color2WordColorStr(StringBuilder sb, Color32 col32)
    {
        sb.Append("[");
        string temp;
        temp = string.Format("{0:x}", col32.r);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        temp = string.Format("{0:x}", col32.g);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        temp = string.Format("{0:x}", col32.b);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        sb.Append("]");
        return sb;
    }

    /// <summary>
    /// Same tag as the builder overload, returned as a new string.
    /// </summary>
    public string Color2WordColorStr(Color32 col32)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        string temp;
        temp = string.Format("{0:x}", col32.r);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        temp = string.Format("{0:x}", col32.g);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        temp = string.Format("{0:x}", col32.b);
        if (temp.Length < 2) sb.Append('0');
        sb.Append(temp);
        sb.Append("]");

        return sb.ToString();
    }



    #region Character Words
    // 생성 글귀용
    void CharacWordAwake()
    {
        // Must run before any of the word methods, which all read this list.
        _characWordItems = new List<GameObject>();
    }

    GameObject MakeCharacWordItem(int idx)
    {
        // Items stack three units apart vertically by slot index under the UI camera.
        GameObject prefab = GameManager.Instance.LoadPrefab(
            "Play/UI/Prefabs/CharacWordItem",
            UICam.transform, new Vector3(-38f, -5.5f + (3f * idx), 0f), Vector3.one);

        // Callers pass either 0 on an empty list or Count, so the insert always appends, and the
        // item starts hidden until it is filled.
        _characWordItems.Insert(idx, prefab);
        prefab.SetActive(false);
        return prefab;
    }

    void ShowCharacWord2(int characId, GameObject go, string characWordStr)
    {
        CharacWordItem item = go.GetComponent<CharacWordItem>();
        StringBuilder sb = new StringBuilder();

        Color32 col32 = GameManager.Instance.GetCharacGradeOneColor(characId);
        sb = Color2WordColorStr(sb, col32);


        sb.Append(GameManager.Instance.GetCharacName(characId));

        // The name is tinted with the grade colour, and "[ffffff]" switches back to white for the
        // separator and the word.
        sb.Append("[ffffff]");
        sb.Append(" : ");
        sb.Append(characWordStr);

        if (item != null && item.wordStringSprite != null)
            item.wordStringSprite.Text = sb.ToString();

        if (go != null)
            go.SetActive(true);
    }

    public void ShutDownCharacWords()
    {
        // Items are only hidden, not destroyed, so later words reuse them.
        for (int i = 0; i < _characWordItems.Count; i++)
        {
            _characWordItems[i].SetActive(false);
        }
    }

    /// <summary>
    /// Show up the word of Character composed. It is for showing just 4. If there are more than 5 word, do not show it.
    /// </summary>
    public void ShowCharacWord(int characId)
    {
        // Characters without an appear word in Localization show nothing.
        string characWordStr = GetCharacWord(characId);

        // localization에 해당 캐릭터의 글이 없으면 return;
        if (characWordStr == null)
        {
            return;
        }

        if (_characWordItems.Count <= 0)
        {
            GameObject prefab = MakeCharacWordItem(0);
            ShowCharacWord2(characId, prefab, characWordStr);
        }
        else
        {
            bool isEmptyBoxed = false;
            // The first hidden item is reused. A new item is appended only when every existing one
            // is visible, so the pool grows to the largest number of words shown at once.
            for (int i = 0; i < _characWordItems.Count; i++)
            {
                if (_characWordItems[i].activeSelf == false)
                {
                    isEmptyBoxed = true;
                    ShowCharacWord2(characId, _characWordItems[i], characWordStr);
                    break;
                }
            }
            if (isEmptyBoxed == false)
            {
                GameObject prefab = MakeCharacWordItem(_characWordItems.Count);
                ShowCharacWord2(characId, prefab, characWordStr);
            }
        }
    }



    /// <summary>
    /// Uses the same pooling as ShowCharacWord but shows the given text as it is, with no name or
    /// colour.
    /// </summary>
    public void LetsShowWord(string str)
    {
        if (_characWordItems.Count <= 0)
        {
            GameObject prefab = MakeCharacWordItem(0);
            CharacWordItem item = prefab.GetComponent<CharacWordItem>();

            item.wordStringSprite.Text = str;

            prefab.SetActive(true);
        }
        else
        {
            bool isEmptyBoxed = false;
            for (int i = 0; i < _characWordItems.Count; i++)
            {
                if (_characWordItems[i].activeSelf == false)
                {
                    isEmptyBoxed = true;

                    _characWordItems[i].GetComponent<CharacWordItem>().wordStringSprite.Text = str;
                    _characWordItems[i].SetActive(true);

                    break;
                }
            }
            if (isEmptyBoxed == false)
            {
                GameObject prefab = MakeCharacWordItem(_characWordItems.Count);
                CharacWordItem item = prefab.GetComponent<CharacWordItem>();

                item.wordStringSprite.Text = str;

                prefab.SetActive(true);
            }
        }
    }

    public string GetCharacWord(int characId)
    {
        // The key is "@CharacAppearWord" followed by the id; null tells callers there is no text.
        if (Localization.Exists("@" + "CharacAppearWord" + characId)) return Localization.Get("@" + "CharacAppearWord" + characId);
        else return null;
    }
    #endregion

    #region Building Inform
    public string GetShopItemInformStr(int id)
    {
        switch (id)
        {
            case 410:
            case 411:
            case 412:
            case 413:
            case 414:
            case 415:
            case 416:
            case 417:
                return Localization.Get("@ShopItemInformText410");

            case 420:
            case 421:
            case 422:
            case 423:
            case 424:
            case 425:
                return Localization.Get("@ShopItemInformText420");

            case 430: case 431:
                // The range text uses the same price and the same 0.25 shift as the soul gamble in
                // ComposeCharacter, so the shown bounds match the rolled ones.
                int ci = ComposeChartManager.Instance.composeChart[450][id - 428][2];

                float argMin430 = id == 430 ? minSoulGambleVal.Value - 0.25f : minSoulGambleVal.Value;
                float argMax430 = id == 430 ? maxSoulGambleVal.Value - 0.25f : maxSoulGambleVal.Value;

                return string.Format(Localization.Get("@ShopItemInformText430"), -ci * argMin430, ci * argMax430);

            case 500:
            case 501:
            case 502:
            case 503:
            case 504:
            case 505:
            case 506:
            case 507:
            case 508:
            case 509:
            case 510:
            case 511:
            case 521:
            case 522:
            case 523:
            case 524:
            case 525:
            case 526:
            case 527:
            case 528:
            case 529:
            case 530:
            case 531:
            case 532:
            case 533:
            case 534:
            case 541:
            case 542:
            case 543:
            case 544:
            case 545:
            case 546:
            case 547:
            case 548:
            case 549:
            case 550:
            case 551:
            case 552:
            case 561:
            case 562:
            case 563:
            case 564:
            case 565:
            case 566:
            case 567:

            // The shop ids above and 428/429 fall through to share the 650 branch, each looking up
            // its own key.
            case 428: case 429:

            case 650:
                return Localization.Get("@ShopItemInformText" + id);
            case 651:
            case 652:
            case 653:
            case 654:
            case 655:
            case 656:
            case 657:
            case 658:
            case 659:
            case 660:
            case 661:
            case 662:
                // These ids take their effect value from the luck shop as the format argument.
                return string.Format(Localization.Get("@ShopItemInformText" + id), Singleton<LuckShopManager>.Instance.GetEffectValue(id));


            default:
                // Any id not listed yields "??".
                return "??";
        }

    }
    #endregion


    void DamageStatsAwake()
    {
        _damageStatsPointer = 0;
        // Six one-second buckets: one is current and the other five make up the window shown.
        _damageStats = new int[6];
        StartCoroutine(_CheckDamager());
    }

    IEnumerator _CheckDamager()
    {
        while (true)
        {
            // Each second the pointer moves to the next bucket and clears it, so it is left out of
            // the sum.
            yield return new WaitForSeconds(1f);

            _damageStatsPointer++;
            if (_damageStatsPointer >= 6)
                _damageStatsPointer = 0;

            _damageStats[_damageStatsPointer] = 0;
            int showFiveSecondsDamage = 0;
            for (int i = 0; i < 6; i++)
            {
                if (i == _damageStatsPointer) continue;
                showFiveSecondsDamage += _damageStats[i];
            }

            // The five-bucket sum is averaged per second and then shifted right by 3, dividing it
            // by 8; for example, a sum of 4000 gives 800 and then shows 100.
            ShowFiveSecondsDamage.UpdateNumber(false, (showFiveSecondsDamage / 5) >> 3);
        }
    }
}
