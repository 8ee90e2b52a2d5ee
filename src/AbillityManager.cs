/*
 * Applies the effects of the player's equipped abilities, which are the integer ids in
 * PlayerData's usingAbillityIds. Awake builds effectEtcLinkDic, which maps each id to an
 * AbillityType and an int value. Init walks the equipped ids and passes each matched pair to
 * ApplyAbillityInLobby, which changes inventories, buffs, powder tables or UI and then keeps a
 * running total per type in PlayerData.effectForEtcDics. The CallType decides whether an effect is
 * added, removed or left alone, and two flags choose that CallType across first start, lobby
 * re-entry and relogin through the Title scene. ApplyAbillityInInGame handles the four in-game
 * types on its own, and IsUsing checks the equipped list by type.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class AbillityManager : Singleton<AbillityManager>
{
    /// <summary>
    /// Set by the first Init call and never cleared afterward, so it separates the first game start
    /// from every later lobby entry.
    /// </summary>
    bool _isFirstInited; // 첫 시작시에는 각각 매니저들이 각자 하든지 하고, 
    /// <summary>
    /// Raised only when the Title scene loads after Init has already run, and cleared at the end of
    /// the next Init, so only the one Init after a return to Title uses reLogin.
    /// </summary>
    bool _isRelogin; // 리로그인 시여부

    /// <summary>
    /// firstGameStart, reLogin and equip add an effect and release removes it. noFirstEnterLobby
    /// changes nothing except in two branches: Expand_WeaponSet rebuilds its button, and
    /// Increase_MaxHeart ignores the call type.
    /// </summary>
    public enum CallType
    {
        firstGameStart = 0,
        reLogin,
        noFirstEnterLobby,
        equip,
        release
    }
    /// <summary>
    /// DontDestroyOnLoad keeps this manager and its table across scene loads, and the relogin
    /// detection depends on that. Each key may appear only once, since Dictionary.Add throws on a
    /// duplicate key.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        effectEtcLinkDic = new Dictionary<int, AbillityTypeClass>();
        effectEtcLinkDic.Add(0, new AbillityTypeClass(AbillityType.Increase_TempleOutput, 30000));
        // For Get_LegendWeapon the value is the weaponId that a release searches for in
        // weaponDatas.
        effectEtcLinkDic.Add(4, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 391));
        effectEtcLinkDic.Add(8, new AbillityTypeClass(AbillityType.BonusScore_ClimbTop, 30000)); // score
        effectEtcLinkDic.Add(14, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 394));
        effectEtcLinkDic.Add(17, new AbillityTypeClass(AbillityType.Increase_Extraction, 30000)); // 파우더 추출량 증가
        effectEtcLinkDic.Add(18, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 390));
        // For Get_LegendMagic the value is compared with itemId when the magic is released.
        effectEtcLinkDic.Add(19, new AbillityTypeClass(AbillityType.Get_LegendMagic, 690));
        effectEtcLinkDic.Add(28, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 393));
        effectEtcLinkDic.Add(32, new AbillityTypeClass(AbillityType.Increase_MaxHeart, 15000)); // max하트 증가
        effectEtcLinkDic.Add(34, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 396));
        effectEtcLinkDic.Add(41, new AbillityTypeClass(AbillityType.Increase_Per_MagicLvUp, 15000));
        effectEtcLinkDic.Add(49, new AbillityTypeClass(AbillityType.Get_LegendWeapon, 395));

        // Each class has a smaller and a larger mastery entry. ApplyAbillityInLobby divides the
        // value by 1000, so 15000 adds 15 and 40000 adds 40 to that class's attack power buff.
        effectEtcLinkDic.Add(5, new AbillityTypeClass(AbillityType.Mastery_Archer, 15000));
        effectEtcLinkDic.Add(7, new AbillityTypeClass(AbillityType.Mastery_Archer, 40000));
        // For Get_LegendCharac the value is passed as the first argument to
        // PlayerData.UpdatedSoulStone.
        effectEtcLinkDic.Add(9, new AbillityTypeClass(AbillityType.Get_LegendCharac, 386));
        effectEtcLinkDic.Add(10, new AbillityTypeClass(AbillityType.Show_HiddenStage, 0)); // 히든
        effectEtcLinkDic.Add(11, new AbillityTypeClass(AbillityType.Mastery_Priest, 15000));
        effectEtcLinkDic.Add(12, new AbillityTypeClass(AbillityType.Mastery_Priest, 40000));
        effectEtcLinkDic.Add(13, new AbillityTypeClass(AbillityType.Get_LegendCharac, 385));
        effectEtcLinkDic.Add(20, new AbillityTypeClass(AbillityType.Mastery_Spirit, 15000));
        effectEtcLinkDic.Add(22, new AbillityTypeClass(AbillityType.Mastery_Spirit, 40000));
        effectEtcLinkDic.Add(23, new AbillityTypeClass(AbillityType.Expand_WeaponSet, 30000));
        effectEtcLinkDic.Add(24, new AbillityTypeClass(AbillityType.Get_LegendCharac, 384));
        effectEtcLinkDic.Add(25, new AbillityTypeClass(AbillityType.Mastery_Thief, 15000));
        effectEtcLinkDic.Add(27, new AbillityTypeClass(AbillityType.Mastery_Thief, 40000));
        effectEtcLinkDic.Add(29, new AbillityTypeClass(AbillityType.Get_LegendCharac, 383));
        effectEtcLinkDic.Add(30, new AbillityTypeClass(AbillityType.Mastery_Puncher, 15000));
        effectEtcLinkDic.Add(31, new AbillityTypeClass(AbillityType.Mastery_Puncher, 40000));
        effectEtcLinkDic.Add(33, new AbillityTypeClass(AbillityType.Get_LegendCharac, 382));
        effectEtcLinkDic.Add(35, new AbillityTypeClass(AbillityType.Mastery_Magician, 15000));
        effectEtcLinkDic.Add(37, new AbillityTypeClass(AbillityType.Mastery_Magician, 40000));
        effectEtcLinkDic.Add(39, new AbillityTypeClass(AbillityType.Get_LegendCharac, 381));
        effectEtcLinkDic.Add(40, new AbillityTypeClass(AbillityType.Mastery_Mechanic, 15000));
        effectEtcLinkDic.Add(42, new AbillityTypeClass(AbillityType.Mastery_Mechanic, 40000));
        effectEtcLinkDic.Add(44, new AbillityTypeClass(AbillityType.Get_LegendCharac, 380));
        effectEtcLinkDic.Add(45, new AbillityTypeClass(AbillityType.Mastery_Knight, 15000));
        effectEtcLinkDic.Add(47, new AbillityTypeClass(AbillityType.Mastery_Knight, 40000));
        effectEtcLinkDic.Add(48, new AbillityTypeClass(AbillityType.Get_LegendCharac, 378));

        // In ApplyAbillityInLobby these four types only add to the running total.
        // ApplyAbillityInInGame is what adds their values to PlayManager fields.
        effectEtcLinkDic.Add(1, new AbillityTypeClass(AbillityType.Increase_MaxCharacCount, 10)); //ingame
        effectEtcLinkDic.Add(3, new AbillityTypeClass(AbillityType.Increase_MaxZoomSize, 12));
        effectEtcLinkDic.Add(16, new AbillityTypeClass(AbillityType.Increase_GroupCount, 0));
        effectEtcLinkDic.Add(21, new AbillityTypeClass(AbillityType.Add_IngameSpeedUpButton, 0));
    }

    void OnEnable()
    {
        // Subscribed while the manager is enabled and removed in OnDisable, so a disabled manager
        // receives no scene callbacks.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    /// <summary>
    /// A Title load counts as relogin only after the first Init. A Title load before any Init
    /// leaves both flags false.
    /// </summary>
    void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (scene.name == "Title") // 타이틀 씬 로드 후
        {
            if (_isFirstInited) // 로비씬 접속씬에서 타이틀 씬 로드 후
            {
                _isRelogin = true;
            }
        }
    }

    /// <summary>
    /// Only ids found in effectEtcLinkDic are applied, and other equipped ids are skipped. The
    /// flags change only after the loop, so every id in one call gets the same call type.
    /// </summary>
    public void Init()
    {
        foreach (var abil in PlayerData.Instance.abillityData.usingAbillityIds)
        {
            AbillityTypeClass abilTypeClass;
            if (Singleton<AbillityManager>.Instance.effectEtcLinkDic.TryGetValue(abil, out abilTypeClass))
            {
                Singleton<AbillityManager>.Instance.ApplyAbillityInLobby((_isFirstInited ? (_isRelogin ? CallType.reLogin : CallType.noFirstEnterLobby) : CallType.firstGameStart), abilTypeClass.abillType, abilTypeClass.value, null);
            }
        }
        _isFirstInited = true;
        _isRelogin = false;
    }

    public Dictionary<int, AbillityTypeClass> effectEtcLinkDic; // key 값은 abillity DB에서의 i값. 이로 장착유무를 체크한다.

    /// <summary>
    /// Runs the side effect for the given type, then updates that type's total in effectForEtcDics
    /// for every type, including types whose branch is empty. json is read only when equipping
    /// legend weapons or magic and in the Increase_MaxHeart branch.
    /// </summary>
    public void ApplyAbillityInLobby(CallType callType, AbillityType abillityType, int val, Dictionary<string, object> json)
    {
        if (abillityType == AbillityType.Increase_TempleOutput)
        {
        }
        else if (abillityType == AbillityType.Get_LegendWeapon)
        {
            // Only equip changes the inventory here. It takes the first element of the server's
            // weapons array, adds it to weaponDatas and opens the new-weapon window.
            // firstGameStart and reLogin go straight to the total below.
            if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
            {
                WeaponData newWeaponData;
                if (callType == CallType.equip)
                {
                    // 서버 인벤에 추가
                    var weaponDataList = ConnectServer.Instance.GetTransData<JsonArray>(json, "weapons"); // 추가 
                    // 장착
                    newWeaponData = ConnectServer.Instance.GetWeaponData(weaponDataList[0] as Dictionary<string, object>, 0);
                    // 장착 표시 UI
                    PlayerData.Instance.weaponDatas.Add(newWeaponData);
                    WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(newWeaponData, -1, WeaponInformType.newWeapon, null);
                }
            }
            else if (callType == CallType.release)
            {
                if (callType == CallType.release)
                {
                    // Removes the first weapon whose weaponId equals val and frees its equip slot
                    // if it has one.
                    foreach (var weapon in PlayerData.Instance.weaponDatas)
                    {
                        if (weapon.weaponId == val)
                        {
                            // 인벤에 리소스로
                            PlayerData.Instance.weaponDatas.Remove(weapon);
                            var equipIdx = PlayerData.Instance.weaponEquipData.GetIdx(weapon);
                            if (equipIdx >= 0)
                            {
                                // The callback runs after SetIdx finishes, and it clears the slot
                                // again if GetIdx still finds the weapon there.
                                PlayerData.Instance.weaponEquipData.SetIdx(equipIdx, null, () =>
                                {
                                    // 동레벨 무기 두번 등록 문제 방지
                                    equipIdx = PlayerData.Instance.weaponEquipData.GetIdx(weapon);
                                    if (equipIdx >= 0)
                                        PlayerData.Instance.weaponEquipData.SetIdx(equipIdx, null);
                                });
                            }
                            // The break must follow Remove, because continuing a foreach over a
                            // List after the list has changed throws InvalidOperationException.
                            break;
                        }
                    }
                }
            }
        }
        else if (abillityType == AbillityType.Get_LegendMagic)
        {
            // Follows the weapon branch: equip reads the first entry of the magics array, adds it
            // to magicDatas and opens the artifact window, and the other add types change no
            // inventory.
            if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
            {
                MagicData newMagicData;
                if (callType == CallType.equip)
                {
                    // 서버 인벤에 추가
                    var magicDataList = ConnectServer.Instance.GetTransData<JsonArray>(json, "magics"); // 추가 
                    // 장착
                    newMagicData = ConnectServer.Instance.GetMagicData(magicDataList[0] as Dictionary<string, object>, 5);
                    // 장착 표시 UI
                    PlayerData.Instance.magicDatas.Add(newMagicData);
                    ArtifactLobby.Instance.ShowArtifactInformWindow(newMagicData, ArtifactLobby.ArtifactInformType.newArtifact);
                }
            }
            else if (callType == CallType.release)
            {
                if (callType == CallType.release)
                {
                    // Removes the first magic whose itemId equals val and clears its equip slot.
                    // The break again keeps the loop from enumerating the changed list.
                    foreach (var magic in PlayerData.Instance.magicDatas)
                    {
                        if (magic.itemId == val)
                        {
                            // 인벤에서 리소스로
                            PlayerData.Instance.magicDatas.Remove(magic);
                            var equipIdx = PlayerData.Instance.magicEquipData.GetIdx(magic);
                            if (equipIdx >= 0)
                            {
                                PlayerData.Instance.magicEquipData.SetIdx(equipIdx, null);
                            }
                            break;
                        }
                    }
                }
            }
        }
        else if (abillityType == AbillityType.Mastery_Archer || abillityType == AbillityType.Mastery_Priest || abillityType == AbillityType.Mastery_Spirit || abillityType == AbillityType.Mastery_Thief || abillityType == AbillityType.Mastery_Puncher || abillityType == AbillityType.Mastery_Magician || abillityType == AbillityType.Mastery_Mechanic || abillityType == AbillityType.Mastery_Knight)
        {
            // Each of the eight mastery types maps to the buff target of one class.
            var masteryTarget = EvolveBuffTarget.none;
            switch (abillityType)
            {
                case AbillityType.Mastery_Archer:
                    masteryTarget = EvolveBuffTarget.archer;
                    break;
                case AbillityType.Mastery_Priest:
                    masteryTarget = EvolveBuffTarget.priest;
                    break;
                case AbillityType.Mastery_Spirit:
                    masteryTarget = EvolveBuffTarget.spirit;
                    break;
                case AbillityType.Mastery_Thief:
                    masteryTarget = EvolveBuffTarget.thief;
                    break;
                case AbillityType.Mastery_Puncher:
                    masteryTarget = EvolveBuffTarget.puncher;
                    break;
                case AbillityType.Mastery_Magician:
                    masteryTarget = EvolveBuffTarget.magician;
                    break;
                case AbillityType.Mastery_Mechanic:
                    masteryTarget = EvolveBuffTarget.mechanic;
                    break;
                case AbillityType.Mastery_Knight:
                    masteryTarget = EvolveBuffTarget.knight;
                    break;
            }
            if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
            {
                // val / 1000f turns the table value into the buff amount, for example 15000 into
                // 15.0. Release adds the negated amount, so an equip and a release cancel out.
                PlayerData.Instance.AddStageBuf(masteryTarget, EvolveBuffType.atkPower, val / 1000f, 0, false);
            }
            else if (callType == CallType.release)
            {
                PlayerData.Instance.AddStageBuf(masteryTarget, EvolveBuffType.atkPower, -val / 1000f, 0, false);
            }
        }
        else if (abillityType == AbillityType.Get_LegendCharac)
        {
            if (callType == CallType.noFirstEnterLobby) // 전설 획득이나 전설로 교체 시에만
            {

            }
            else
            {
                // Equip, first start and relogin call UpdatedSoulStone with 0 then 255 and true,
                // and also pass whether this is an equip. Release passes 255 then 0 and false.
                // LetsConfirmAll runs after either case but not for noFirstEnterLobby.
                if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
                {
                    PlayerData.Instance.UpdatedSoulStone(val, 0, 255, true, callType == CallType.equip);
                }
                else if (callType == CallType.release)
                {
                    PlayerData.Instance.UpdatedSoulStone(val, 255, 0, false, false);
                }
                LobbyManager.Instance.LetsConfirmAll();
            }
        }
        else if (abillityType == AbillityType.Show_HiddenStage)
        {

        }
        else if (abillityType == AbillityType.Increase_Extraction)
        {
            if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
            {
                // Raises each powder value by ratio = val / 100000, rounded to an int. With 30000
                // the ratio is 0.3, so 100 becomes 130.
                float ratio = val / 100000f;
                for (int i = 0; i < WeaponDataManager.Instance.powderValue.Length; i++)
                {
                    WeaponDataManager.Instance.powderValue[i] += Mathf.RoundToInt(WeaponDataManager.Instance.powderValue[i] * ratio);
                }
                for (int i = 0; i < MagicDataManager.Instance.powderValue.Length; i++)
                {
                    MagicDataManager.Instance.powderValue[i] += Mathf.RoundToInt(MagicDataManager.Instance.powderValue[i] * ratio);
                }
            }
            else if (callType == CallType.release)
            {
                // Release divides by the same factor: 1 / (1 + 0.3) ≈ 0.769, so 130 goes back to
                // 100.
                float ratio = 1 / (1 + val / 100000f);
                for (int i = 0; i < WeaponDataManager.Instance.powderValue.Length; i++)
                {
                    WeaponDataManager.Instance.powderValue[i] = Mathf.RoundToInt(WeaponDataManager.Instance.powderValue[i] * ratio);
                }
                for (int i = 0; i < MagicDataManager.Instance.powderValue.Length; i++)
                {
                    MagicDataManager.Instance.powderValue[i] = Mathf.RoundToInt(MagicDataManager.Instance.powderValue[i] * ratio);
                }
            }
        }
        else if (abillityType == AbillityType.Expand_WeaponSet)
        {
            // This branch also runs on noFirstEnterLobby, so the third set button is created on
            // each lobby entry. The button is placed 150 units right of setButtonNode, and its bg
            // child sprite is added to setButtons.
            if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.noFirstEnterLobby || callType == CallType.reLogin)
            {
                var node = WeaponLobby.Instance.weaponWindow.setButtonNode;
                var groupButton = GameManager.Instance.LoadPrefab("Lobby/Prefabs/Weapon/Button_Set_C", node.transform, Vector3.right * 150f, Vector3.one);
                WeaponLobby.Instance.weaponWindow.groupCButtonObj = groupButton;
                WeaponLobby.Instance.weaponWindow.setButtons.Add(groupButton.transform.FindChild("bg").GetComponent<UISprite>());
            }
            else if (callType == CallType.release)
            {
                // setButtons holds the bg sprites, so the whole button is destroyed through the
                // sprite's parent. Index 2 is the third set. If it was the selected group, both
                // the equip data and the window fall back to set 0.
                if (WeaponLobby.Instance.weaponWindow.setButtons.Count > 2)
                {
                    Destroy(WeaponLobby.Instance.weaponWindow.setButtons[2].transform.parent.gameObject);
                    WeaponLobby.Instance.weaponWindow.setButtons.RemoveAt(2);
                    if (PlayerData.Instance.weaponEquipData.GroupIdx == 2)
                    {
                        PlayerData.Instance.weaponEquipData.SetGroupIdx(0);
                        WeaponLobby.Instance.weaponWindow.selectedSetIdx = 0;
                    }
                }
            }
        }
        else if (abillityType == AbillityType.Increase_MaxHeart)
        {
            // Runs for every call type. When GetTransData returns a heart object, PlayerData.heart
            // is rebuilt from curHeart, maxHeart and passTime and the lobby heart display is
            // refreshed.
            var heartDataJson = ConnectServer.Instance.GetTransData<Dictionary<string, object>>(json, "heart");
            if (heartDataJson != null)
            {
                var currentHeart = ConnectServer.Instance.GetTransData<int>(heartDataJson, "curHeart");
                var maxHeart = ConnectServer.Instance.GetTransData<int>(heartDataJson, "maxHeart");
                var passTime = ConnectServer.Instance.GetTransData<int>(heartDataJson, "passTime");
                PlayerData.Instance.heart = new HeartData(passTime, currentHeart, maxHeart);
                LobbyManager.Instance.UpdateHeart();
            }
        }
        // Adds val to the type's total on equip, first start and relogin, and noFirstEnterLobby
        // leaves the total unchanged. For example, two Mastery_Archer entries give 15000 + 40000 =
        // 55000.
        var effectAdded = 0;
        if (callType == CallType.equip || callType == CallType.firstGameStart || callType == CallType.reLogin)
        {
            if (PlayerData.Instance.effectForEtcDics.TryGetValue(abillityType, out effectAdded))
            {
                PlayerData.Instance.effectForEtcDics[abillityType] += val;
            }
            else
            {
                PlayerData.Instance.effectForEtcDics.Add(abillityType, val);
            }
        }
        else if (callType == CallType.release)
        {
            // On release the total drops by val, and the key is removed once the total reaches
            // zero or less. From 55000, releasing 40000 leaves 15000, and then releasing 15000
            // removes the key. A type with no entry is ignored.
            if (PlayerData.Instance.effectForEtcDics.TryGetValue(abillityType, out effectAdded))
            {
                effectAdded -= val;
                if (effectAdded <= 0)
                {
                    PlayerData.Instance.effectForEtcDics.Remove(abillityType);
                }
                else
                {
                    PlayerData.Instance.effectForEtcDics[abillityType] -= val;
                }
            }
        }
    }

    /// <summary>
    /// Looks up abilId and applies only the four in-game types, so unknown ids and other types do
    /// nothing. Increase_GroupCount has a case here but no effect.
    /// </summary>
    public void ApplyAbillityInInGame(int abilId, bool isLoaded)
    {
        AbillityTypeClass abilTypeClass;
        effectEtcLinkDic.TryGetValue(abilId, out abilTypeClass);
        if (abilTypeClass == null)
        {
            return;
        }
        switch (abilTypeClass.abillType)
        {
            case AbillityType.Increase_MaxCharacCount:
                // Adds the table value directly, which is 10 to MaxCharacExistCount for id 1 and
                // 12 to AfterMaxSize for id 3.
                PlayManager.Instance.MaxCharacExistCount += abilTypeClass.value;
                break;
            case AbillityType.Increase_MaxZoomSize:
                PlayManager.Instance.AfterMaxSize += abilTypeClass.value;
                break;
            case AbillityType.Increase_GroupCount:
                break;
            case AbillityType.Add_IngameSpeedUpButton:
                // MaxSpeedId goes up only when isLoaded is false, so a call with isLoaded true
                // leaves it unchanged.
                if (!isLoaded)
                    PlayManager.Instance.MaxSpeedId++;
                break;
        }
    }

    /// <summary>
    /// An equipped id equals the enum value minus 1000, so an AbillityType whose value is 1021
    /// matches id 21. The method scans usingAbillityIds one by one and returns false when the list
    /// is empty.
    /// </summary>
    public bool IsUsing(AbillityType abilType) /// 인게임에서도 사용할 화제가 들어가 원할한 반응 속도를 위해 쓰이는 함수
    {
        var id = (int)abilType - 1000;
        foreach (var abil in PlayerData.Instance.abillityData.usingAbillityIds)
            if (abil == id)
                return true;
        return false;
    }
}

/// <summary>
/// Pairs an ability type with one int whose meaning depends on the type. For the legend weapon and
/// magic types it is the id matched on release, and for increases and masteries it is a scaled
/// amount.
/// </summary>
public class AbillityTypeClass
{
    // key 값은 AbillityManager 에서 이 클래스가 매칭될 id. 장신구 아이디
    public AbillityType abillType;
    public int value;
    public AbillityTypeClass(AbillityType abillType_, int value_)
    {
        abillType = abillType_;
        value = value_;
    }
}
