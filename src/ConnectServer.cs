/*
 * Turns game actions into server requests and applies each reply to the shared client state in
 * PlayerData, GameManager and the lobby windows. Each public Wait… method builds key/value fields
 * through SendWithError, which starts the inherited Transmission coroutine. Send wraps that so the
 * handler runs only when the reply's errorcode is 0. Handlers share one pattern: UseList deducts
 * spent resources, GetList or GetListAndAccount grants rewards, and SetAccount copies account
 * fields that are present. Each granted or spent resource type also triggers a separate
 * ReqResourceLog request. The static table loads (character, weapon, monster data) must finish
 * before WaitGetMyData and ApplyResource index GameManager.characterInform.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
public class ConnectServer : ConnectServerBase
{
    /// <summary>
    /// The one surviving instance. Awake sets it and OnDestroy clears it; every other member
    /// reaches the component through Instance.
    /// </summary>
    static ConnectServer _instance;

    /// <summary>
    /// Called with the product id after a receipt-checked purchase has had its rewards applied; it
    /// is left unset unless another component assigns it.
    /// </summary>
    public Action<string> purchaseAction;

    public static ConnectServer Instance
    {
        get { return _instance; }
    }

    // 씬이 바뀌어도 하나만 남는다.
    new void Awake()
    {
        // A duplicate destroys its own GameObject and returns before base.Awake, so only the first
        // instance initialises the base and survives scene loads.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        base.Awake();
        _instance = this;
        // Created only on the surviving instance, after base.Awake has run.
        _myAes = new MyAES();
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        // The check keeps a destroyed duplicate from clearing the reference to the live instance.
        if (_instance == this)
            _instance = null;
    }

    //============================================================================================
    // 공통
    //============================================================================================

    // errorcode(700~702)가 오면 처리되지 않은 요청이므로 callback을 부르지 않는다.
    Coroutine Send(string protocolName, BaseCallback callback, params object[] keyAndVals)
    {
        // The wrapper drops every reply whose errorcode is not 0, so the caller's handler only
        // ever sees successful responses and needs no check of its own.
        return SendWithError(protocolName, delegate (Dictionary<string, object> res)
        {
            if (IsOk(res))
                callback(res);
        }, keyAndVals);
    }

    // 프로토콜 이름과 key, value 쌍으로 요청을 만들어 보낸다. 배열은 ','로 이어 보낸다.
    Coroutine SendWithError(string protocolName, BaseCallback callback, params object[] keyAndVals)
    {
        // keyAndVals is read as alternating key, value pairs, so it must have even length, or
        // keyAndVals[i + 1] throws. Dictionary.Add also throws if a key repeats, or if it matches
        // a field already put in by GetBaseDataField.
        Dictionary<string, string> dataField = GetBaseDataField();
        for (int i = 0; i < keyAndVals.Length; i += 2)
        {
            dataField.Add(keyAndVals[i].ToString(), ToFieldString(keyAndVals[i + 1]));
        }

        // Every request made through Send or SendWithError uses false, false for Transmission's
        // two flags; only login and the resource log pass other values.
        return StartCoroutine(Transmission(GetBaseReqData(protocolName, dataField), false, false, callback));
    }

    /// <summary>
    /// Serialises one field value. null becomes an empty string, bool becomes "1" or "0", and
    /// MySecurityInt becomes its Value. Any non-string sequence is converted element by element and
    /// joined with commas, so new int[] { 3, 5 } becomes "3,5", and an array of MySecurityInt
    /// becomes their values joined.
    /// </summary>
    static string ToFieldString(object val)
    {
        if (val == null)
            return string.Empty;
        if (val is bool)
            return (bool)val ? "1" : "0";
        if (val is MySecurityInt)
            return ((MySecurityInt)val).Value.ToString();
        // string is itself IEnumerable of chars, so it is excluded here. Otherwise a name would be
        // split into comma-separated characters.
        if (val is IEnumerable && !(val is string))
        {
            List<string> strs = new List<string>();
            foreach (object o in (IEnumerable)val)
                strs.Add(ToFieldString(o));
            return string.Join(",", strs.ToArray());
        }
        return val.ToString();
    }

    // 응답의 errorcode(700~702 -> 100~102)가 없을 때만 성공.
    bool IsOk(Dictionary<string, object> res)
    {
        // Both Send and the SendWithError callers that branch on success use this same test.
        return GetTransData<int>(res, "errorcode") == 0;
    }

    List<ResourceData> UseList(Dictionary<string, object> res, ResourceLogType logType)
    {
        // The "uses" object goes through ApplyResource with sign -1, so every listed resource is
        // subtracted from the player.
        return UseResource(logType, GetTransData<Dictionary<string, object>>(res, "uses"));
    }

    List<ResourceData> GetList(Dictionary<string, object> res, ResourceLogType logType)
    {
        // The "rewards" object goes through ApplyResource with sign +1.
        return GetResource(logType, GetTransData<Dictionary<string, object>>(res, "rewards"));
    }

    // 보상을 받은 뒤 서버의 계정 상태(경험치, 레벨...)로 맞춘다.
    List<ResourceData> GetListAndAccount(Dictionary<string, object> res, ResourceLogType logType)
    {
        // Rewards are applied first, and then SetAccount overwrites exp and level from the reply.
        // An exp reward that AddAmount adds to curExp is therefore replaced by the server's level
        // data whenever the reply carries "userLevel".
        List<ResourceData> list = GetList(res, logType);
        SetAccount(res);
        return list;
    }

    /// <summary>
    /// Packs a reward into a single int. A weapon with weaponId 25 gives 1025, and a magic with
    /// itemId 7 gives 10007. Item and character rewards give the id stored first in their int[],
    /// and any other type gives the enum's own value.
    /// </summary>
    public int GetIntRewardType(ResourceData rd)
    {
        switch (rd.type)
        {
            case RewardType.weapon:
                return 1000 + (rd.data as WeaponData).weaponId;
            case RewardType.magic:
                return 10000 + (rd.data as MagicData).itemId;
            case RewardType.item:
            case RewardType.charac:
                // Matches ApplyResource, which stores item and charac data as the [id, count] pair
                // read from the reply.
                return (rd.data as int[])[0];
            default:
                return (int)rd.type;
        }
    }

    /// <summary>
    /// Pairs with GetIntRewardType. Weapons and magics always count as 1, item and charac take the
    /// second element of [id, count], and plain currencies take the single-element { count } array
    /// that ApplyResource builds.
    /// </summary>
    public int GetIntRewardCount(ResourceData rd)
    {
        switch (rd.type)
        {
            case RewardType.weapon:
            case RewardType.magic:
                return 1;
            case RewardType.item:
            case RewardType.charac:
                return (rd.data as int[])[1];
            default:
                return (rd.data as int[])[0];
        }
    }

    public WeaponData GetWeaponData(Dictionary<string, object> json, int defaultLevel)
    {
        // "level" is optional in the reply and falls back to defaultLevel; every caller in this
        // class passes 0. All other keys are read unconditionally.
        return new WeaponData(GetTransData<int>(json, "tableId"), GetTransData<int>(json, "weaponId"),
            json.ContainsKey("level") ? GetTransData<int>(json, "level") : defaultLevel, GetTransData<int>(json, "exp"),
            GetTransData<int[]>(json, "type"), GetTransData<int[]>(json, "stat"), GetTransData<int>(json, "transcend"), GetTransData<int>(json, "transcendExp"));
    }

    public MagicData GetMagicData(Dictionary<string, object> json, int defaultLevel)
    {
        // Same fallback as GetWeaponData: a missing "level" key yields defaultLevel.
        return new MagicData(GetTransData<int>(json, "tableId"), GetTransData<int>(json, "itemId"),
            json.ContainsKey("level") ? GetTransData<int>(json, "level") : defaultLevel, GetTransData<int>(json, "exp"));
    }

    public List<ResourceData> GetResource(ResourceLogType logType, Dictionary<string, object> rewards)
    {
        // Positive sign: the listed amounts are added and weapons, magics and items are granted.
        return ApplyResource(logType, rewards, 1);
    }

    public List<ResourceData> UseResource(ResourceLogType logType, Dictionary<string, object> uses)
    {
        // Negative sign: the listed amounts are subtracted and owned weapons and magics are
        // removed.
        return ApplyResource(logType, uses, -1);
    }

    // key는 RewardType 이름. 재화는 수량, weapon/magic은 얻을 때 데이터, 쓸 때 tableId,
    // item/charac은 [id, 수량] 목록.
    List<ResourceData> ApplyResource(ResourceLogType logType, Dictionary<string, object> datas, int sign)
    {
        // Returns one ResourceData per weapon, magic or [id, count] entry, or one per currency
        // key. Counts in the returned list are unsigned even when sign is -1. A null datas yields
        // an empty list, and nothing is logged.
        List<ResourceData> list = new List<ResourceData>();
        if (datas == null)
            return list;

        PlayerData pd = PlayerData.Instance;
        foreach (KeyValuePair<string, object> kv in datas)
        {
            // Enum.Parse throws for a key that is not a RewardType name, which aborts the rest of
            // the reply's handling.
            RewardType type = (RewardType)Enum.Parse(typeof(RewardType), kv.Key);
            JsonArray ja = kv.Value as JsonArray;
            // For array values, count is the number of entries, which is what gets logged. For
            // scalar values it is the amount itself. Example: "gold": 500 gives count 500.
            int count = ja != null ? ja.Count : GetTransData<int>(datas, kv.Key);
            switch (type)
            {
                case RewardType.weapon:
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // When gaining, each entry is a full weapon object. When spending, each
                        // entry is a table id that must match a weapon PlayerData already holds.
                        WeaponData wd = sign > 0 ? GetWeaponData(ja[i] as Dictionary<string, object>, 0) : pd.GetWeaponData(GetTransData<int>(ja, i));
                        if (sign > 0) pd.weaponDatas.Add(wd); else pd.weaponDatas.Remove(wd);
                        list.Add(new ResourceData(type, wd));
                    }
                    break;
                case RewardType.magic:
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // Same gain/spend split as weapons, using magic objects or magic table
                        // ids.
                        MagicData md = sign > 0 ? GetMagicData(ja[i] as Dictionary<string, object>, 0) : pd.GetMagicData(GetTransData<int>(ja, i));
                        if (sign > 0) pd.magicDatas.Add(md); else pd.magicDatas.Remove(md);
                        list.Add(new ResourceData(type, md));
                    }
                    break;
                case RewardType.item:
                case RewardType.charac:
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // Each entry is an [id, count] pair; item ids go to the inventory, charac
                        // ids address GameManager.characterInform.
                        int[] idCount = GetTransData<int[]>(ja, i);
                        if (type == RewardType.item)
                        {
                            if (sign > 0)
                                InventoryDataManager.Instance.ReceiveItem(idCount[0], idCount[1], false);
                            else
                                InventoryDataManager.Instance.ConsumeItem(idCount[0], idCount[1]);
                        }
                        else
                        {
                            // Needs characterInform loaded, so WaitGetCharacData must have
                            // completed. Example: preExp 30 with a gain of 10 passes 30, 40 and
                            // false, and the last argument is true only when the character had no
                            // EvolveExp before.
                            int preExp = GameManager.Instance.characterInform[idCount[0]].EvolveExp;
                            pd.UpdatedSoulStone(idCount[0], preExp, preExp + sign * idCount[1], preExp <= 0);
                        }
                        list.Add(new ResourceData(type, idCount));
                    }
                    break;
                default:
                    // Example: "jewel": 50 with sign -1 calls AddAmount(jewel, -50) but records
                    // ResourceData(jewel, { 50 }).
                    AddAmount(type, sign * count);
                    list.Add(new ResourceData(type, new int[] { count }));
                    break;
            }
            // One log request per resource type. For array types the logged count is the signed
            // number of entries, not the summed quantities.
            SendResourceLog(type, sign * count, logType);
        }
        return list;
    }

    /// <summary>
    /// Adds a signed amount to the matching PlayerData value and refreshes the lobby display only
    /// while a LobbyManager exists. Types not listed here change nothing, although ApplyResource
    /// still logs them.
    /// </summary>
    void AddAmount(RewardType type, int amount)
    {
        PlayerData pd = PlayerData.Instance;
        LobbyManager lm = LobbyManager.Instance;
        switch (type)
        {
            case RewardType.gold: pd.gold.Value += amount; if (lm != null) lm.UpdateGold(); break;
            case RewardType.jewel: pd.jewel.Value += amount; if (lm != null) lm.UpdateJewel(); break;
            case RewardType.powder: pd.powder.Value += amount; if (lm != null) lm.UpdatePowder(); break;
            case RewardType.ticket: pd.ticket.Value += amount; if (lm != null) lm.UpdateTicket(); break;
            case RewardType.medal: pd.medal.Value += amount; if (SkillPointLobby.Instance != null) lm.UpdateMedal(); break;
            case RewardType.heart: pd.heart.curHeart += amount; if (lm != null) lm.UpdateHeart(); break;
            // Exp only accumulates here; level changes come from the "userLevel" array that
            // SetAccount reads.
            case RewardType.exp: pd.userLevelData.curExp += amount; break;
        }
    }

    public void SendResourceLog(RewardType type, int count, ResourceLogType logType)
    {
        Dictionary<string, string> dataField = GetBaseDataField();
        dataField.Add("type", ((int)type).ToString());
        dataField.Add("count", count.ToString());
        dataField.Add("logType", ((int)logType).ToString());
        // Fire-and-forget: the empty callback ignores the reply, and each call starts its own
        // coroutine.
        StartCoroutine(Transmission(GetBaseReqData("ReqResourceLog", dataField), false, true, delegate { }));
    }

    // 응답 안의 계정 상태를 PlayerData에 반영한다. 있는 항목만.
    void SetAccount(Dictionary<string, object> res)
    {
        PlayerData pd = PlayerData.Instance;
        object o;
        // The old heart is kept before it is replaced, so the level-up popup below can show heart
        // values from before and after this reply. That is why "heart" must be processed before
        // "userLevel".
        HeartData preHeart = pd.heart;
        if (res.TryGetValue("heart", out o))
        {
            Dictionary<string, object> h = o as Dictionary<string, object>;
            pd.heart = new HeartData(GetTransData<int>(h, "passTime"), GetTransData<int>(h, "curHeart"), GetTransData<int>(h, "maxHeart"));
        }
        if (res.TryGetValue("userLevel", out o))
        {
            int[] lv = GetTransData<int[]>(res, "userLevel");
            // The third element is compared to curLevel. A popup is queued only when an earlier
            // level exists and the new one is higher, for example level 4 to 6 queues {4, 6, old
            // heart, new heart, old max, new max}.
            if (pd.userLevelData != null && lv[2] > pd.userLevelData.curLevel)
                pd.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.expLevelUp, new int[] { pd.userLevelData.curLevel, lv[2], preHeart.curHeart, pd.heart.curHeart, preHeart.maxHeart, pd.heart.maxHeart }));
            pd.userLevelData = new UserLevelData(lv[0], lv[1], lv[2]);
        }
        if (res.TryGetValue("abillity", out o))
        {
            long[] ab = GetTransData<long[]>(res, "abillity");
            // The first time, the object is built from the same five values that the following
            // three calls apply again; afterwards the existing object is updated in place.
            if (pd.abillityData == null)
                pd.abillityData = new AbillityData((int)ab[0], ab[1], ab[2], ab[3], ab[4]);
            pd.abillityData.ResetOpenedSlot((int)ab[0]);
            pd.abillityData.UpdateBundle(ab[1], ab[2]);
            pd.abillityData.UpdateUsingBundle(ab[3], ab[4]);
        }
        if (res.TryGetValue("stageLevel", out o))
            pd.StageLevel = new MySecurityInt(GetTransData<int>(res, "stageLevel"), MySecurity.MySecurityType.none);
        if (res.TryGetValue("manaLevel", out o))
            pd.manaLevel.Value = GetTransData<int>(res, "manaLevel");
        if (res.TryGetValue("tutoLevel", out o))
            pd.tutoLevel = GetTransData<uint>(res, "tutoLevel");
        if (res.TryGetValue("curTime", out o))
            GameManager.Instance.GetTime(GetTransData<int>(res, "curTime"));
        // Goddess and temple lists are rebuilt from scratch, so entries missing from the reply are
        // dropped. The three- and seven-element rows map position by position onto the
        // constructors.
        if (res.TryGetValue("goddess", out o))
        {
            pd.goddessDatas = new List<GoddessData>();
            foreach (int[] gd in ToIntArrays((JsonArray)o))
                pd.goddessDatas.Add(new GoddessData(gd[0], gd[1], gd[2]));
        }
        if (res.TryGetValue("temples", out o))
        {
            pd.templeDatas = new List<TempleData>();
            foreach (int[] td in ToIntArrays((JsonArray)o))
                pd.templeDatas.Add(new TempleData(td[0], td[1], td[2], td[3], td[4], td[5], td[6]));
        }
    }

    //============================================================================================
    // 로그인 / 타이틀
    //============================================================================================

    public void LoginMyServer(string uid, string email)
    {
        // Login is the only request here sent with Transmission's first flag set to true.
        Dictionary<string, string> dataField = GetBaseDataField();
        dataField.Add("uid", uid);
        dataField.Add("email", email);
        StartCoroutine(Transmission(GetBaseReqData("ReqLogin", dataField), true, false, delegate (Dictionary<string, object> res)
        {
            // The session and user id from the reply go into PlayerData for use by later requests;
            // a null "abType" is stored as an empty string.
            PlayerData.Instance.session = GetTransData<string>(res, "session");
            PlayerData.Instance.ab_TextureCompressType = GetTransData<string>(res, "abType") ?? string.Empty;
            PlayerData.Instance.privateID = GetTransData<string>(res, "userId");
        }));
    }

    public Coroutine WaitGetCharacEvolveData(UILabel progressText)
    {
        return Send("ReqGetCharacEvolveData", delegate (Dictionary<string, object> res)
        {
            JsonArray ja = GetTransData<JsonArray>(res, "evolve");
            // Slot i holds the lines of reply entry i. Entries with no lines stay null, and a
            // reply with more than MAX_CHARACTER_COUNT entries throws IndexOutOfRangeException.
            List<string>[] data = new List<string>[GameManager.MAX_CHARACTER_COUNT];
            for (int i = 0; i < ja.Count; i++)
            {
                string[] lines = GetTransData<string[]>(ja, i);
                if (lines != null && lines.Length > 0)
                    data[i] = new List<string>(lines);
            }
            PlayerData.Instance.SavedCharacEvolveData(data);
        });
    }

    public Coroutine WaitGet_Charac_Weapon_Magic_Data(UILabel progressText)
    {
        return Send("ReqGetCharacWeaponMagicData", delegate (Dictionary<string, object> res)
        {
            WeaponInform[] informs = new WeaponInform[GameManager.MAX_CHARACTER_COUNT];
            // Each row starts with the character index, and its two values are hundredths: 150
            // becomes 1.5f.
            foreach (int[] inform in ToIntArrays(GetTransData<JsonArray>(res, "weapons")))
                informs[inform[0]] = new WeaponInform(new MySecurityFloat(inform[1] * 0.01f), new MySecurityFloat(inform[2] * 0.01f));
            WeaponDataManager.Instance.weaponInform = informs;

            GameManager gm = GameManager.Instance;
            gm.characPrices = new int[GameManager.MAX_CHARACTER_COUNT][];
            // Rows are [character id, first price value, second price value]; characters absent
            // from the reply keep a null slot.
            foreach (int[] p in ToIntArrays(GetTransData<JsonArray>(res, "characPrices")))
                gm.characPrices[p[0]] = new int[] { p[1], p[2] };

            // 등급별 [최소 id, 최대 id, 히든 시작 id]
            int[][] c = ToIntArrays(GetTransData<JsonArray>(res, "characGrades"));
            int[][] w = ToIntArrays(GetTransData<JsonArray>(res, "weaponGrades"));
            int[][] m = ToIntArrays(GetTransData<JsonArray>(res, "magicGrades"));
            // Each grade row is split into per-column arrays, so grade g's bounds sit at index g
            // of the Min, Max and HiddenStart arrays.
            gm.characGradeMinIdx = Column(c, 0); gm.characGradeMaxIdx = Column(c, 1); gm.characHiddenStartIdx = Column(c, 2);
            WeaponDataManager.Instance.gradeMinIdx = Column(w, 0); WeaponDataManager.Instance.gradeMaxIdx = Column(w, 1);
            MagicDataManager.Instance.gradeMinIdx = Column(m, 0); MagicDataManager.Instance.gradeMaxIdx = Column(m, 1);
        });
    }

    /// <summary>
    /// Collects one column across all rows. An empty input gives an empty array, and any row
    /// shorter than col + 1 throws.
    /// </summary>
    static int[] Column(int[][] rows, int col)
    {
        int[] vals = new int[rows.Length];
        for (int i = 0; i < rows.Length; i++)
            vals[i] = rows[i][col];
        return vals;
    }

    /// <summary>
    /// Converts each element of the reply array into an int[]; the result has exactly one row per
    /// element.
    /// </summary>
    int[][] ToIntArrays(JsonArray ja)
    {
        int[][] arrs = new int[ja.Count][];
        for (int i = 0; i < ja.Count; i++)
            arrs[i] = GetTransData<int[]>(ja, i);
        return arrs;
    }

    public Coroutine WaitGetCharacData(UILabel progressText)
    {
        return Send("ReqGetCharacData", delegate (Dictionary<string, object> res)
        {
            // The array is sized MAX_CHARACTER_COUNT and filled at the index c[0], so ids must be
            // below that count; other slots stay null.
            CharacterInform[] informs = new CharacterInform[GameManager.MAX_CHARACTER_COUNT];
            foreach (int[] c in ToIntArrays(GetTransData<JsonArray>(res, "characs")))
            {
                // id, 직업, 속성, 공격타입, 파티클위치, 파티클id, 크기%, 보정Y%, 속도%, 사거리%, 공속, 타이밍, 공격위치x, y, 공격력%, 치명%
                informs[c[0]] = new CharacterInform(c[0], new MySecurityInt(c[1]), new MySecurityInt(c[2]), new MySecurityInt(c[3]), new MySecurityInt(c[4]), new MySecurityInt(c[5]),
                    c[6] * 0.01f, c[7] * 0.01f, new MySecurityFloat(c[8] * 0.01f), new MySecurityFloat(c[9] * 0.01f), new MySecurityInt(c[10]), new MySecurityInt(c[11]),
                    new Vector2(c[12], c[13]), new MySecurityFloat(c[14] * 0.01f), new MySecurityFloat(c[15] * 0.01f));
                // Percent columns are divided by 100, so a speed value of 120 becomes 1.2f.
                informs[c[0]].charTableID = c[0];
            }
            GameManager.Instance.characterInform = informs;
        });
    }

    public Coroutine WaitGetMonsterInform(UILabel progressText)
    {
        return Send("ReqGetMonsterInform", delegate (Dictionary<string, object> res)
        {
            // Monster rows are [index, value, value]. Both values are hundredths, so 75 becomes
            // 0.75f.
            MonInform[] informs = new MonInform[GameManager.MAX_CHARACTER_COUNT];
            foreach (int[] m in ToIntArrays(GetTransData<JsonArray>(res, "monsters")))
                informs[m[0]] = new MonInform(m[1] * 0.01f, m[2] * 0.01f);
            GameManager.Instance.monsterInform = informs;
        });
    }

    public Coroutine WaitGetMyData(UILabel progressText, string uid)
    {
        return Send("ReqGetMyData", delegate (Dictionary<string, object> res)
        {
            PlayerData pd = PlayerData.Instance;
            pd.myName = GetTransData<string>(res, "name");
            // Currencies are overwritten with the server totals rather than adjusted, unlike the
            // signed updates in ApplyResource.
            pd.gold.Value = GetTransData<int>(res, "gold");
            pd.jewel.Value = GetTransData<int>(res, "jewel");
            pd.powder.Value = GetTransData<int>(res, "powder");
            pd.medal.Value = GetTransData<int>(res, "medal");
            pd.ticket.Value = GetTransData<int>(res, "ticket");
            pd.everydayQuest = GetTransData<uint>(res, "everydayQuest");
            pd.HasMonthlyCard = GetTransData<int>(res, "monthlyCard") > 0;
            // SetAccount runs before the collections below are rebuilt, so heart, level, stage
            // level and the other account fields are already current when they load.
            SetAccount(res);

            // The weapon, magic and item collections are cleared and rebuilt, so a repeated call
            // replaces them instead of duplicating entries.
            pd.weaponDatas.Clear();
            foreach (object o in GetTransData<JsonArray>(res, "weapons"))
                pd.weaponDatas.Add(GetWeaponData(o as Dictionary<string, object>, 0));
            pd.magicDatas.Clear();
            foreach (object o in GetTransData<JsonArray>(res, "magics"))
                pd.magicDatas.Add(GetMagicData(o as Dictionary<string, object>, 0));
            pd.invenItemDatas.Clear();
            foreach (int[] item in ToIntArrays(GetTransData<JsonArray>(res, "items")))
                pd.invenItemDatas.Add(new InventoryItemData(item[0], item[1]));
            // Writes into the characterInform array built by WaitGetCharacData. That call must
            // already have finished, or the array is missing or a slot is null.
            foreach (int[] c in ToIntArrays(GetTransData<JsonArray>(res, "characs")))
                GameManager.Instance.characterInform[c[0]].EvolveExp = c[1];
            pd.weaponEquipData = new WeaponEquipData(GetTransData<int>(res, "weaponGroup"), GetTransData<int[]>(res, "weaponEquip"));
            pd.magicEquipData = new MagicEquipData(GetTransData<int>(res, "magicGroup"), GetTransData<int[]>(res, "magicEquip"));

            pd.skillLevels.Clear();
            foreach (int[] s in ToIntArrays(GetTransData<JsonArray>(res, "skills")))
                pd.skillLevels[s[0]] = new SkillData(s[0], s[1], s[2]);

            pd.achievementData = new AchievementCatData();
            pd.achievementData.datas = new Dictionary<AchieveCategory, List<AchievementData>>();
            // A list is created for every category first, so the rows below can add by category
            // without checking. A category value outside the enum still throws
            // KeyNotFoundException.
            foreach (AchieveCategory cat in Enum.GetValues(typeof(AchieveCategory)))
                pd.achievementData.datas.Add(cat, new List<AchievementData>());
            foreach (int[] a in ToIntArrays(GetTransData<JsonArray>(res, "achieves")))
            {
                AchievementData ad = new AchievementData();
                ad.index = a[1]; ad.currentCount = a[2]; ad.completeCount = a[3]; ad.rewardType = a[4]; ad.rewardCount = a[5];
                pd.achievementData.datas[(AchieveCategory)a[0]].Add(ad);
            }

            int[] climb = GetTransData<int[]>(res, "climbRank");
            // The rank data starts from the two climbRank values with an empty 8-slot score array;
            // the accumulated record reuses the same two values in each of its pairs.
            pd.myClimbRankData = new ClimbRankData(climb[0], climb[1], new int[8]);
            pd.myClimbRankAccuData = new ClimbRankAccuData(climb[0], climb[1], 0, climb[0], climb[1], climb[0], climb[1]);
            // AddRange appends, so calling WaitGetMyData again adds these schedule entries a
            // second time.
            GameManager.Instance.descendTimeTableList.AddRange(TimeTables(res, "descendTimeTable"));
            GameManager.Instance.constEventTimeTabelList.AddRange(TimeTables(res, "eventTimeTable"));
        }, "uid", uid);
    }

    // 일정 [시작(서버 초), 시간, 스테이지 id]: 창들이 읽는 기준(서버 시각 + 9시간)으로.
    List<DescendTimeTable> TimeTables(Dictionary<string, object> res, string key)
    {
        List<DescendTimeTable> list = new List<DescendTimeTable>();
        foreach (int[] t in ToIntArrays(GetTransData<JsonArray>(res, key)))
            list.Add(new DescendTimeTable(new DateTime(1970, 1, 1).AddSeconds(t[0]).AddHours(9), t[1], t[2]));
        return list;
    }

    public Coroutine WaitGetTempleInforms()
    {
        return Send("ReqGetTempleInforms", delegate (Dictionary<string, object> res)
        {
            SetAccount(res);
            // Besides the account fields, only the temple daily clear count and the chapter
            // first-reward value are stored.
            PlayerData.Instance.templeDailyClearCount = GetTransData<int>(res, "dailyClearCount");
            PlayerData.Instance.chapterFirstRewardVal = GetTransData<int>(res, "chapterFirstReward");
        });
    }

    //============================================================================================
    // 로비 / 계정
    //============================================================================================

    public Coroutine WaitEnterLobbyCheck()
    {
        return Send("ReqEnterLobbyCheck", delegate (Dictionary<string, object> res)
        {
            SetAccount(res);
            // Boost and event arrays go to their managers in their raw JsonArray form.
            BoostResource.Lobby_BoostManager.InitBoost(GetTransData<JsonArray>(res, "boosts"));
            PartyEvent.PartyEventManager.LoadEventPrefabs(GetTransData<JsonArray>(res, "events"));
            int day = GetTransData<int>(res, "attendanceDay");
            // A zero or absent day skips the popup. Otherwise the reward rows are split into their
            // first and second columns for the attendance popup.
            if (day > 0)
            {
                int[][] rewards = ToIntArrays(GetTransData<JsonArray>(res, "attendanceRewards"));
                PlayerData.Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.attendance, new object[] { day, Column(rewards, 0), Column(rewards, 1) }));
            }
            SetDailyQuests(res);
        });
    }

    // The day's quests: [quest index, progress (-1: reward received)].
    void SetDailyQuests(Dictionary<string, object> res)
    {
        int[][] quests = ToIntArrays(GetTransData<JsonArray>(res, "dailyQuests"));
        // Both columns are passed as parallel arrays, so index i of each refers to the same quest.
        EverydayQuestManager.Instance.RefreshQuestData(Column(quests, 0), Column(quests, 1));
    }

    public Coroutine WaitUpdatePost(bool isShow = false)
    {
        return Send("ReqGetPostList", delegate (Dictionary<string, object> res)
        {
            PostWindow postWindow = LobbyManager.Instance.scene_Post;
            // The post list is replaced before InsertPost runs. The count shown on the badge is
            // read from it afterwards, and the icon is hidden when the count is 0.
            postWindow.postList = new List<PostWindow.PostInform>();
            foreach (int[] p in ToIntArrays(GetTransData<JsonArray>(res, "posts")))
                PostLobby.Instance.InsertPost(p[0], p[1], p[2], p[3], p[4]);
            LobbyManager.Instance.newPostCount.text = postWindow.postList.Count.ToString();
            LobbyManager.Instance.newPostIcon.SetActive(postWindow.postList.Count > 0);
            if (isShow)
                postWindow.UpdateList();
        });
    }

    public Coroutine WaitDeletePost(PostItem pi)
    {
        // With a null PostItem the request sends postId -1, and the RemoveAll predicate is true
        // for every post, so the whole local list is cleared after the rewards are applied.
        return Send("ReqRecvPost", delegate (Dictionary<string, object> res)
        {
            GetList(res, ResourceLogType.Post);
            LobbyManager.Instance.scene_Post.postList.RemoveAll(p => pi == null || p.pId == pi.pId);
            LobbyManager.Instance.scene_Post.UpdateList();
        }, "postId", pi == null ? -1 : pi.pId);
    }

    public Coroutine WaitGetNotice()
    {
        return Send("ReqGetNotice", delegate (Dictionary<string, object> res)
        {
            string notice = GetTransData<string>(res, "notice");
            // Only a non-empty notice queues a lobby popup.
            if (!string.IsNullOrEmpty(notice))
                PlayerData.Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.notice, notice));
        });
    }

    public Coroutine WaitCheckWebviewEvent(BaseCallback callback)
    {
        return Send("ReqCheckWebviewEvent", callback);
    }

    public Coroutine WaitGetCoupon(string coupon)
    {
        // SendWithError is used so failures reach the handler. The failure message key is
        // "@CouponError" followed by the errorcode, so errorcode 5 looks up "@CouponError5".
        return SendWithError("ReqGetCoupon", delegate (Dictionary<string, object> res)
        {
            if (IsOk(res))
                LobbyManager.Instance.PopupMessage(Localization.Get("@RecvPresent"), 45);
            else
                LobbyManager.Instance.PopupMessage(Localization.Get("@CouponError" + GetTransData<int>(res, "errorcode")), 45);
        }, "coupon", coupon);
    }

    public Coroutine WaitChangeNickname(string name, Action<bool, int> callback)
    {
        return SendWithError("ReqChangeNickname", delegate (Dictionary<string, object> res)
        {
            if (IsOk(res))
            {
                // The name is stored locally only on success, yet the callback below runs either
                // way with the result and the "restTicket" value.
                PlayerData.Instance.myName = name;
                // 첫 이름은 튜토리얼의 이름 짓기 단계를 넘긴다 (tutoLevel). 로비 상단과 열린 프로필에 새 이름.
                SetAccount(res);
                LobbyManager.Instance.UpdateProfile();
                // The profile window is redrawn only if it is already open.
                if (MainLobby.Instance.mainWindow.myInformWindow.gameObject.activeSelf)
                    MainLobby.Instance.mainWindow.myInformWindow.Show();
            }
            callback(IsOk(res), GetTransData<int>(res, "restTicket"));
        }, "name", name);
    }

    public Coroutine WaitUpdateTutoLevel(uint tutoLevel)
    {
        // SetAccount matches BaseCallback and serves directly as the handler. tutoLevel is a uint
        // and is sent through ToFieldString's default ToString.
        return Send("ReqUpdateTutoLevel", SetAccount, "tutoLevel", tutoLevel);
    }

    public Coroutine WaitResetUserdata(BaseCallback callback)
    {
        return Send("ReqResetUserdata", callback);
    }

    public Coroutine WaitCompleteEverydayQuest(int idx)
    {
        return Send("ReqCompleteEverydayQuest", delegate (Dictionary<string, object> res)
        {
            // The quest bitfield, rewards and the day's quest list all come from this one reply,
            // so they update together.
            PlayerData.Instance.everydayQuest = GetTransData<uint>(res, "everydayQuest");
            GetList(res, ResourceLogType.DailyQuestOrAttendanceCheck);
            SetDailyQuests(res);
        }, "idx", idx);
    }

    public Coroutine WaitCompleteAchieve(AchievementItem ai)
    {
        return Send("ReqCompleteAchieve", delegate (Dictionary<string, object> res)
        {
            GetList(res, ResourceLogType.DailyQuestOrAttendanceCheck);
            // Every achievement with this index in any category is marked with currentCount -1,
            // and the item UI is refreshed with each match.
            foreach (List<AchievementData> list in PlayerData.Instance.achievementData.datas.Values)
                foreach (AchievementData ad in list)
                    if (ad.index == ai.index)
                    {
                        ad.currentCount = -1;
                        ai.SetAchieveInform(ad);
                    }
            AchievementLobby.Instance.window.CheckCompleteCount();
        }, "index", ai.index);
    }

    //============================================================================================
    // 상점 / 결제
    //============================================================================================

    public Coroutine WaitGetShopData()
    {
        return Send("ReqGetShopData", delegate (Dictionary<string, object> res)
        {
            int version = GetTransData<int>(res, "version");
            // An unchanged version leaves the cached shop untouched. Otherwise all data is cleared
            // and rebuilt from "tabs" and "goods".
            if (version == ShopLobby.Instance.shopVersion)
                return;
            ShopLobby.Instance.shopVersion = version;
            ShopLobby.Instance.ClearDatas();
            ShopLobby.Instance.SetShopTabNames(GetTransData<JsonObject>(res, "tabs"));
            List<ShopGoodsData> goods = new List<ShopGoodsData>();
            foreach (object o in GetTransData<JsonArray>(res, "goods"))
            {
                Dictionary<string, object> g = o as Dictionary<string, object>;
                goods.Add(new ShopGoodsData(GetTransData<int>(g, "id"), GetTransData<string>(g, "name"), GetTransData<string>(g, "desc"), GetTransData<string>(g, "atlas"),
                    GetTransData<string>(g, "image"), GetTransData<int>(g, "cost"), (RewardType)GetTransData<int>(g, "costType"), GetTransData<string>(g, "iabId")));
            }
            ShopLobby.Instance.AddShopGoodsDatas(goods);
        });
    }

    public Coroutine WaitBuyChest(bool isPremium, int goodsId)
    {
        return Send("ReqBuyChest", delegate (Dictionary<string, object> res)
        {
            // The cost is deducted before the rewards are granted and handed to the chest result;
            // both are logged as ShopBox.
            UseList(res, ResourceLogType.ShopBox);
            ShopLobby.Instance.SuccessBuyChest(isPremium, GetList(res, ResourceLogType.ShopBox));
        }, "goodsId", goodsId);
    }

    public Coroutine WaitBuyResource(int goodsId)
    {
        return Send("ReqBuyResource", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.NormalShop);
            GetList(res, ResourceLogType.NormalShop);
            LobbyManager.Instance.PopupMessage(Localization.Get("@BuySuccess"), 45);
        }, "goodsId", goodsId);
    }

    public Coroutine WaitBuyMana(int price)
    {
        return Send("ReqBuyMana", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.LevelUp_Mana);
            SetAccount(res);
            ArtifactLobby.Instance.UpdateManaInform(true);
        }, "price", price);
    }

    public Coroutine WaitBuyCharacInCharacLobby(int characId, RewardType priceType, int price)
    {
        return Send("ReqBuyCharac", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Buy_Charac);
            GetList(res, ResourceLogType.Buy_Charac);
        }, "characId", characId, "priceType", (int)priceType, "price", price);
    }

    public Coroutine WaitCheckBuy(string productId, Action<bool, string> callback)
    {
        // The handler always reports false with the product id, and runs only on a successful
        // reply.
        return Send("ReqCheckBuy", delegate (Dictionary<string, object> res)
        {
            callback(false, productId);
        }, "productId", productId);
    }

    // 영수증이 서버 검증을 통과해야만 상품이 지급된다.
    public Coroutine WaitCheckReceiptAndProvideItem(string[] productInfo)
    {
        // productInfo must hold at least seven strings, read in order as order id, package name,
        // product id, purchase time, purchase state, purchase token and signature.
        return Send("ReqCheckReceipt", delegate (Dictionary<string, object> res)
        {
            // Rewards are applied before purchaseAction runs, so the listener sees the updated
            // resources.
            GetList(res, ResourceLogType.NormalShop);
            if (purchaseAction != null)
                purchaseAction(productInfo[2]);
        }, "orderId", productInfo[0], "packageName", productInfo[1], "productId", productInfo[2], "purchaseTime", productInfo[3],
            "purchaseState", productInfo[4], "purchaseToken", productInfo[5], "signature", productInfo[6]);
    }

    public Coroutine WaitSendPurchaseLog(string log)
    {
        return Send("ReqPurchaseLog", delegate { }, "log", log);
    }

    public Coroutine WaitCheckGuerrillaShop(GuerrillaShopCallback callback)
    {
        return Send("ReqCheckGuerrillaShop", delegate (Dictionary<string, object> res)
        {
            // Passes the whole reply when it holds "itemList", and null otherwise.
            callback(res.ContainsKey("itemList") ? res : null);
        });
    }

    public Coroutine WaitGuerrillaShopBuyItem(int index, int cost, int resourceType, GuerrillaShopCallback callback)
    {
        // SendWithError runs this handler for failed replies too: UseList is applied to whatever
        // the reply contains, and the callback gets the raw reply to check itself.
        return SendWithError("ReqGuerrillaShopBuyItem", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.GuerrillaShop);
            callback(res);
        },
            "index", index, "cost", cost, "resourceType", resourceType);
    }

    public Coroutine WaitGuerrillaShopRefreshItemList(GuerrillaShopCallback callback)
    {
        // The raw reply is handed over whatever its errorcode.
        return SendWithError("ReqGuerrillaShopRefresh", delegate (Dictionary<string, object> res) { callback(res); });
    }

    //============================================================================================
    // 인벤토리
    //============================================================================================

    public Coroutine WaitUseInventoryItem(int itemId, BaseCallback callback)
    {
        // As with the guerrilla shop purchase, the handler runs regardless of errorcode and the
        // callback decides from the raw reply.
        return SendWithError("ReqUseInventoryItem", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.none);
            callback(res);
        }, "itemId", itemId);
    }

    public Coroutine WaitSellInventoryItem(int itemId, int count)
    {
        return Send("ReqSellInventoryItem", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Sell_Item);
            GetList(res, ResourceLogType.Sell_Item);
        }, "itemId", itemId, "count", count);
    }

    public Coroutine WaitComposeRune(int matRuneId, int resultRuneId, int count)
    {
        return Send("ReqComposeRune", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Compose_Rune);
            GetList(res, ResourceLogType.Compose_Rune);
        }, "matId", matRuneId, "resultId", resultRuneId, "count", count);
    }

    public Coroutine WaitUseSpecialExpStone(int characId, BaseCallback callback)
    {
        // The reply goes straight to the caller's handler; nothing is applied to PlayerData here.
        return Send("ReqUseSpecialExpStone", callback, "characId", characId);
    }

    //============================================================================================
    // 무기
    //============================================================================================

    public Coroutine WaitEquipWeapon(int idx, int weaponTableId, Action<int, int> callback)
    {
        return Send("ReqEquipWeapon", delegate (Dictionary<string, object> res)
        {
            // The callback receives the equipped slot and the table id that was there before, as
            // reported by the reply.
            callback(GetTransData<int>(res, "idx"), GetTransData<int>(res, "preTableId"));
        }, "idx", idx, "tableId", weaponTableId);
    }

    public Coroutine WaitChangeWeaponGroup(int groupIdx, Action<int> callback)
    {
        return Send("ReqChangeWeaponGroup", delegate (Dictionary<string, object> res)
        {
            callback(GetTransData<int>(res, "groupIdx"));
        }, "groupIdx", groupIdx);
    }

    // 서버가 돌려준 무기 상태로 갱신한다.
    WeaponData UpdateWeapon(Dictionary<string, object> res)
    {
        // Looks up the owned weapon by the reply's table id. An unknown weapon is added; a known
        // one is updated field by field, so anything holding that WeaponData instance sees the new
        // values. The instance kept in PlayerData is returned.
        WeaponData newWd = GetWeaponData(GetTransData<Dictionary<string, object>>(res, "weapon"), 0);
        WeaponData wd = PlayerData.Instance.GetWeaponData(newWd.weaponTableId);
        if (wd == null)
        {
            PlayerData.Instance.weaponDatas.Add(newWd);
            return newWd;
        }
        wd.weaponId = newWd.weaponId; wd.level = newWd.level; wd.exp = newWd.exp; wd.type = newWd.type; wd.stat = newWd.stat;
        wd.transcendCount = newWd.transcendCount; wd.transcendExp = newWd.transcendExp;
        return wd;
    }

    public Coroutine WaitLevelUpWeapon(int weaponTableId, WeaponData[] matWds, int[] matLevels, int needGold)
    {
        List<int> matIds = new List<int>();
        // Null material slots are skipped, so matIds holds only the weapons actually selected.
        foreach (WeaponData wd in matWds)
            if (wd != null)
                matIds.Add(wd.weaponTableId);
        return Send("ReqLevelUpWeapon", delegate (Dictionary<string, object> res)
        {
            // The previous level is read before UpdateWeapon replaces it; reading it afterwards
            // would give the new level.
            int preLevel = PlayerData.Instance.GetWeaponData(weaponTableId).level;
            List<ResourceData> useList = UseList(res, ResourceLogType.LevelUp_Weapon);
            WeaponData wd = UpdateWeapon(res);
            // The array handed to the lobby is { table id, weapon id, exp, new level, previous
            // level }.
            WeaponLobby.Instance.SuccessWeaponLevelUp(useList, new int[] { wd.weaponTableId, wd.weaponId, wd.exp, wd.level, preLevel });
        }, "tableId", weaponTableId, "matIds", matIds, "matLevels", matLevels, "needGold", needGold);
    }

    public Coroutine WaitGradeUpWeapon(List<int> matTableIds, int resultWeaponId)
    {
        return Send("ReqGradeUpWeapon", delegate (Dictionary<string, object> res)
        {
            List<ResourceData> useList = UseList(res, ResourceLogType.GradeUp_Weapon);
            // The upgraded weapon returned by UpdateWeapon is the instance held in PlayerData.
            WeaponLobby.Instance.SuccessWeaponGradeUp(useList, UpdateWeapon(res));
        }, "matIds", matTableIds, "resultId", resultWeaponId);
    }

    public Coroutine WaitSellWeapon(bool isExtraction, WeaponData[] wds, int[] levels)
    {
        // Only table ids are sent; the levels array goes as given, joined with commas by
        // ToFieldString.
        List<int> tableIds = new List<int>();
        foreach (WeaponData wd in wds)
            tableIds.Add(wd.weaponTableId);
        return Send("ReqSellWeapon", delegate (Dictionary<string, object> res)
        {
            List<ResourceData> useList = UseList(res, ResourceLogType.Sell_Weapon);
            WeaponLobby.Instance.SuccessWeaponSell(useList, GetList(res, ResourceLogType.Sell_Weapon));
        }, "isExtraction", isExtraction, "tableIds", tableIds, "levels", levels);
    }

    public Coroutine WaitTranscendUpWeapon(WeaponData baseWd, WeaponData matWd, Action<bool, int[]> callback)
    {
        return Send("ReqTranscendUpWeapon", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.GradeUp_Weapon);
            // The weapon from the reply is only read to report results and is not written back to
            // PlayerData. The callback gets { transcendCount, transcendExp, stat[0], stat[1] } and
            // whether "success" is positive.
            WeaponData wd = GetWeaponData(GetTransData<Dictionary<string, object>>(res, "weapon"), 0);
            callback(GetTransData<int>(res, "success") > 0, new int[] { wd.transcendCount, wd.transcendExp, wd.stat[0], wd.stat[1] });
        }, "tableId", baseWd.weaponTableId, "matId", matWd.weaponTableId);
    }

    public Coroutine WaitChangeWeaponOption(WeaponData wd)
    {
        return Send("ReqChangeWeaponOption", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.none);
            // The rerolled options reach the held WeaponData through UpdateWeapon's in-place copy.
            UpdateWeapon(res);
        }, "tableId", wd.weaponTableId);
    }

    public Coroutine WaitExtraction(bool isWeapon, int tableId)
    {
        return Send("ReqExtraction", delegate (Dictionary<string, object> res)
        {
            // The spend log type follows isWeapon.
            List<ResourceData> useList = UseList(res, isWeapon ? ResourceLogType.Sell_Weapon : ResourceLogType.Sell_Magic);
            LobbyManager.Instance.exctractionWindow.SuccessExtraction(useList, GetList(res, ResourceLogType.Sell_Weapon));
        }, "isWeapon", isWeapon, "tableId", tableId);
    }

    public Coroutine WaitSell(bool isWeapon, int tableId, int level)
    {
        return Send("ReqSell", delegate (Dictionary<string, object> res)
        {
            // As in WaitExtraction, the spend log type follows isWeapon.
            List<ResourceData> useList = UseList(res, isWeapon ? ResourceLogType.Sell_Weapon : ResourceLogType.Sell_Magic);
            LobbyManager.Instance.exctractionWindow.SuccessSell(useList, GetList(res, ResourceLogType.Sell_Weapon));
        }, "isWeapon", isWeapon, "tableId", tableId, "level", level);
    }

    //============================================================================================
    // 유물
    //============================================================================================

    public Coroutine WaitEquipMagic(int idx, int magicTableId, Action<int, int> callback)
    {
        return Send("ReqEquipMagic", delegate (Dictionary<string, object> res)
        {
            // Same reply shape as the weapon equip: slot index and the previous table id.
            callback(GetTransData<int>(res, "idx"), GetTransData<int>(res, "preTableId"));
        }, "idx", idx, "tableId", magicTableId);
    }

    public Coroutine WaitChangeMagicGroup(int groupIdx, Action<int> callback)
    {
        return Send("ReqChangeMagicGroup", delegate (Dictionary<string, object> res)
        {
            callback(GetTransData<int>(res, "groupIdx"));
        }, "groupIdx", groupIdx);
    }

    /// <summary>
    /// Unlike UpdateWeapon, this writes into the MagicData passed in rather than looking one up,
    /// and copies only id, level and exp.
    /// </summary>
    void UpdateMagic(MagicData md, Dictionary<string, object> res)
    {
        MagicData newMd = GetMagicData(GetTransData<Dictionary<string, object>>(res, "magic"), 0);
        md.itemId = newMd.itemId; md.itemLevel = newMd.itemLevel; md.itemExp = newMd.itemExp;
    }

    public Coroutine WaitUpgradeArtifact_Gold(MagicData md, MagicData matMd, int price, Action<bool> callback)
    {
        return Send("ReqUpgradeArtifact", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.LevelUp_Magic);
            UpdateMagic(md, res);
            // The material and gold are consumed and md is updated before the callback reports
            // whether "success" is positive.
            callback(GetTransData<int>(res, "success") > 0);
        }, "tableId", md.magicTableId, "matId", matMd.magicTableId, "price", price);
    }

    public Coroutine WaitComposeArtifact_Gold(MagicData md, MagicData matMd, int price)
    {
        return Send("ReqComposeArtifact", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.GradeUp_Magic);
            UpdateMagic(md, res);
        }, "tableId", md.magicTableId, "matId", matMd.magicTableId, "price", price);
    }

    public Coroutine WaitSellArtifact(MagicData[] mds)
    {
        List<int> tableIds = new List<int>();
        // Null slots are skipped.
        foreach (MagicData md in mds)
            if (md != null)
                tableIds.Add(md.magicTableId);
        return Send("ReqSellArtifact", delegate (Dictionary<string, object> res)
        {
            List<ResourceData> useList = UseList(res, ResourceLogType.Sell_Magic);
            ArtifactLobby.Instance.SuccessSellArtifact(useList, GetList(res, ResourceLogType.Sell_Magic));
        }, "isExtraction", ArtifactLobby.Instance.artifactWindow.sellArtifactWindow.IsExtraction, "tableIds", tableIds);
    }

    //============================================================================================
    // 특성 / 스킬포인트
    //============================================================================================

    public Coroutine WaitGetCanUnlockAbillity()
    {
        return Send("ReqGetCanUnlockAbillity", delegate (Dictionary<string, object> res)
        {
            SetAccount(res);
            // abillityData must already exist, created by an earlier SetAccount with "abillity" or
            // by the one just above.
            PlayerData.Instance.abillityData.cantUnlockSlots = new List<int>(GetTransData<int[]>(res, "cantUnlockSlots"));
        });
    }

    // 효과가 있는 특성이면 로비에 적용하거나(equip) 해제한다(release).
    void ApplyAbillity(AbillityManager.CallType callType, int abillityId, Dictionary<string, object> res)
    {
        AbillityTypeClass abil;
        // Ability ids missing from effectEtcLinkDic have no lobby effect and are skipped silently.
        if (AbillityManager.Instance.effectEtcLinkDic.TryGetValue(abillityId, out abil))
            AbillityManager.Instance.ApplyAbillityInLobby(callType, abil.abillType, abil.value, res);
    }

    public Coroutine WaitEquipAbillity(int abillityId)
    {
        return Send("ReqEquipAbillity", delegate (Dictionary<string, object> res)
        {
            SetAccount(res);
            // SetAccount runs first, so the lobby effect is applied after the slot state matches
            // the reply.
            ApplyAbillity(AbillityManager.CallType.equip, abillityId, res);
        }, "abillityId", abillityId);
    }

    public Coroutine WaitResetAbillity()
    {
        return Send("ReqResetAbillity", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Reset_Abillity);
            // The ids are copied before SetAccount updates the ability state from the reply, so
            // the release loop still sees every ability that was equipped.
            List<int> usedIds = new List<int>(PlayerData.Instance.abillityData.usingAbillityIds);
            SetAccount(res);
            foreach (int abillityId in usedIds)
                ApplyAbillity(AbillityManager.CallType.release, abillityId, res);
            AbillityLobby.Instance.abillityWindow.SuccessResetSlot();
        });
    }

    public Coroutine WaitOpenSlot(int slotIdx)
    {
        return Send("ReqOpenSlot", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Abillity_OpenSlot);
            SetAccount(res);
        }, "slotIdx", slotIdx);
    }

    public Coroutine WaitUpdateSkillLevel(SkillItem si, int needPoint, int count)
    {
        return Send("ReqUpdateSkillLevel", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.LevelUp_SkillPoint);
            int[] s = GetTransData<int[]>(res, "skill");
            // The skill row [id, value, value] replaces the stored entry for that id.
            PlayerData.Instance.skillLevels[s[0]] = new SkillData(s[0], s[1], s[2]);
            SkillPointLobby.Instance.SuccessUpgradeSkill(si);
        }, "skillId", si.skillPointBase.id, "needPoint", needPoint, "count", count);
    }

    public Coroutine WaitResetSkillPoint()
    {
        return Send("ReqResetSkillPoint", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Reset_SkillPoint);
            // The reset both charges its cost and refunds points, in that order.
            GetList(res, ResourceLogType.Reset_SkillPoint);
            SkillPointLobby.Instance.SuccessResetSkillPoint();
        });
    }

    //============================================================================================
    // 여신
    //============================================================================================

    public Coroutine WaitGetGoddessInform(BaseCallback callback)
    {
        return Send("ReqGetGoddessInform", delegate (Dictionary<string, object> res)
        {
            SetAccount(res);
            // Account fields are applied before the caller's handler reads the same reply.
            callback(res);
        });
    }

    List<ResourceData> GoddessResult(Dictionary<string, object> res)
    {
        // The reply row is [goddess id, level, exp]. The matching GoddessData is updated in place,
        // so the goddess must already be in PlayerData or this throws.
        int[] data = GetTransData<int[]>(res, "goddessData");
        GoddessData gd = PlayerData.Instance.GetGoddessData(data[0]);
        gd.level = data[1];
        gd.exp = data[2];
        return new List<ResourceData> { new ResourceData(RewardType.goddessLevel, gd) };
    }

    public Coroutine WaitPresentGoddess(GoddessData gd, Dictionary<int, IntVector2> presents)
    {
        List<int> itemIdAndCounts = new List<int>();
        foreach (KeyValuePair<int, IntVector2> kv in presents)
        {
            // Flattened as [item id, count, item id, count, ...], using only the x of each
            // IntVector2; for example {12: (3, y)} sends "12,3".
            itemIdAndCounts.Add(kv.Key);
            itemIdAndCounts.Add(kv.Value.x);
        }
        return Send("ReqPresentGoddess", delegate (Dictionary<string, object> res)
        {
            List<ResourceData> useList = UseList(res, ResourceLogType.Goddess_Present);
            GoddessLobby.Instance.goddessWindow.goddessInformWindow.goddessPresentWindow.SuccessPresent(useList, GoddessResult(res));
        }, "goddessId", gd.id, "items", itemIdAndCounts);
    }

    public Coroutine WaitQuestGoddess(GoddessData gd)
    {
        return Send("ReqQuestGoddess", delegate (Dictionary<string, object> res)
        {
            List<ResourceData> useList = UseList(res, ResourceLogType.Goddess_LevelUp);
            SetAccount(res);
            // The quest's cost is deducted and account fields are applied before the goddess's new
            // level and exp are read.
            GoddessLobby.Instance.goddessWindow.goddessInformWindow.goddessQuestWindow.SuccessQuest(useList, GoddessResult(res));
        }, "goddessId", gd.id);
    }

    //============================================================================================
    // 스테이지 / 사원
    //============================================================================================

    StageData GetStageData(Dictionary<string, object> s)
    {
        // "special" must be present. Each entry becomes one string array, and an empty array later
        // means the stage has no special conditions.
        JsonArray special = GetTransData<JsonArray>(s, "special");
        string[][] specialDatas = new string[special.Count][];
        for (int i = 0; i < special.Count; i++)
            specialDatas[i] = GetTransData<string[]>(special, i);
        return new StageData(GetTransData<int[]>(s, "heart_bundleId"), GetTransData<int[]>(s, "tw_ml_wmc_if"), GetTransData<int>(s, "waveExp"), GetTransData<int>(s, "waveGold"),
            GetTransData<int[]>(s, "clearConditionType"), GetTransData<int[]>(s, "rewardId"), GetTransData<int[]>(s, "rewardCount"), GetTransData<int[]>(s, "clearConditionIdx"),
            GetTransData<int>(s, "clearCount"), GetTransData<int>(s, "firstBonusCount"), specialDatas, ToIntArrays(GetTransData<JsonArray>(s, "bossSkills")));
    }

    public Coroutine WaitGetStageData(int stageId)
    {
        return Send("ReqGetStageData", delegate (Dictionary<string, object> res)
        {
            SelectStageLobby.Instance.SuccessGetStageData(GetStageData(res), stageId);
        }, "stageId", stageId);
    }

    /// <summary>
    /// Reads pairs of hundredths: [150, 250, 300, 400] gives (1.5, 2.5) and (3, 4). A trailing odd
    /// element is dropped by the integer division.
    /// </summary>
    Vector2[] ToVectors(int[] xys)
    {
        Vector2[] vs = new Vector2[xys.Length / 2];
        for (int i = 0; i < vs.Length; i++)
            vs[i] = new Vector2(xys[i * 2] * 0.01f, xys[i * 2 + 1] * 0.01f);
        return vs;
    }

    public Coroutine WaitEnterStage(MySecurityInt stageId)
    {
        // The difficulty and isLoad values are taken from PlayerData when the request is built.
        return Send("ReqEnterStage", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.NormalStage);
            StageData sd = GetStageData(res);
            // Each monster path row becomes its own Vector2 array through ToVectors.
            int[][] paths = ToIntArrays(GetTransData<JsonArray>(res, "monPath"));
            Vector2[][] monPath = new Vector2[paths.Length][];
            for (int i = 0; i < paths.Length; i++)
                monPath[i] = ToVectors(paths[i]);
            int[][] bossSkills = sd.bossSkills;
            int[][][] bossSkillDatas = new int[bossSkills.Length][][];
            // Each boss skill row is wrapped as a one-element array of rows, giving the
            // three-level shape StageManager takes.
            for (int i = 0; i < bossSkills.Length; i++)
                bossSkillDatas[i] = new int[][] { bossSkills[i] };
            // 특수조건이 없는 스테이지는 특별스테이지관리자를 만들지 않도록 null
            StageManager.Instance.SuccessGetStageData(sd.heart_bundleId, GetTransData<int[]>(res, "waveTimer"), monPath, sd.tw_ml_wmc_if, GetTransData<int[]>(res, "bossWave"),
                GetTransData<int[]>(res, "startGenCharacs"), ToVectors(GetTransData<int[]>(res, "characPos")), sd.specialDatas.Length > 0 ? sd.specialDatas : null, bossSkillDatas);
            // 인덱스(웨이브-1), id, 속성, 크기%, 보정Y%, 그림자%, 체력, 방어, 속도%, 골드
            foreach (int[] m in ToIntArrays(GetTransData<JsonArray>(res, "monsters")))
                StageManager.Instance.monsterInform[m[0]] = new MonsterInform(m[1], m[2], m[3] * 0.01f, m[4] * 0.01f, m[5] * 0.01f,
                    new MySecurityFloat(m[6]), new MySecurityFloat(m[7]), new MySecurityFloat(m[8] * 0.01f), m[9]);
        }, "stageId", stageId, "difficult", PlayerData.Instance.selectedDifficult, "isLoad", PlayerData.Instance.isLoad);
    }

    /// <summary>
    /// Concatenates the reward rows; null gives an empty list. [[1, 2], [3]] gives [1, 2, 3], which
    /// ToFieldString sends as "1,2,3".
    /// </summary>
    static List<int> Flatten(List<int[]> arrs)
    {
        List<int> vals = new List<int>();
        if (arrs != null)
            foreach (int[] arr in arrs)
                vals.AddRange(arr);
        return vals;
    }

    public Coroutine WaitFastDefence(MySecurityInt stageId, MySecurityInt totalWave, List<int[]> clearRewards)
    {
        return Send("ReqFastDefence", delegate (Dictionary<string, object> res)
        {
            // Costs are deducted first, then rewards and account state are applied and handed to
            // the lobby.
            UseList(res, ResourceLogType.FastDef);
            StageInformLobby.Instance.SuccessFastDefence(GetListAndAccount(res, ResourceLogType.FastDef));
        }, "stageId", stageId, "totalWave", totalWave, "clearRewards", Flatten(clearRewards));
    }

    public Coroutine WaitGetStageRewards(bool isClear, MySecurityInt stageId, MySecurityInt lastWave, MySecurityInt seconds, MySecurityInt difficult, List<int[]> clearRewards)
    {
        return Send("ReqGetStageRewards", delegate (Dictionary<string, object> res)
        {
            // The flag is true only when "isFinalStageClear" is positive; rewards are applied and
            // account fields synced before the result screen receives them.
            ResultManager.Instance.SuccessGetRewardData(GetTransData<int>(res, "isFinalStageClear") > 0, GetTransData<int>(res, "bestSecs"), GetListAndAccount(res, ResourceLogType.NormalStage));
        }, "isClear", isClear, "stageId", stageId, "lastWave", lastWave, "seconds", seconds, "difficult", difficult, "clearRewards", Flatten(clearRewards));
    }

    public Coroutine WaitGetChapterReward(int chapter)
    {
        return Send("ReqGetChapterReward", delegate (Dictionary<string, object> res)
        {
            // The chapter reward value is stored before the granted resources are applied.
            PlayerData.Instance.chapterFirstRewardVal = GetTransData<int>(res, "chapterFirstReward");
            GetList(res, ResourceLogType.NormalStage);
        }, "chapter", chapter);
    }

    public Coroutine WaitLevelUpTemple(TempleData td)
    {
        return Send("ReqLevelUpTemple", delegate (Dictionary<string, object> res)
        {
            UseList(res, ResourceLogType.Temple_LevelUp);
            // The level-up start and end times come from the reply; the level change itself is
            // confirmed later by WaitSuccessTempleLvUp.
            StageInformLobby.Instance.stageWindow.stageItem.templeWindow.templeLevelUpWindow.SuccessStartLvUp(td, GetTransData<int>(res, "requireTime"), GetTransData<int>(res, "endTime"));
        }, "templeId", td.id);
    }

    public Coroutine WaitSuccessTempleLvUp(TempleData td, Action<int> callback)
    {
        return Send("ReqSuccessTempleLvUp", delegate (Dictionary<string, object> res)
        {
            callback(GetTransData<int>(res, "level"));
        }, "templeId", td.id);
    }

    public Coroutine WaitGetTempleReward(TempleData td, Action<IEnumerable<ResourceData>> callback)
    {
        return Send("ReqGetTempleReward", delegate (Dictionary<string, object> res)
        {
            // The receive time is stored on the passed TempleData before the rewards and account
            // state are applied.
            td.lastRecvTime = GetTransData<int>(res, "lastRecvTime");
            callback(GetListAndAccount(res, ResourceLogType.TempleCollect));
        }, "templeId", td.id);
    }

    //============================================================================================
    // 탑 / 심연 / 랭킹
    //============================================================================================

    ClimbSpecData GetClimbSpecData(Dictionary<string, object> r)
    {
        // Reads one rank entry's player summary; both weapon arrays are arrays of rows converted
        // through ToIntArrays.
        return new ClimbSpecData(GetTransData<string>(r, "name"), GetTransData<int>(r, "level"), GetTransData<int[]>(r, "characId"), GetTransData<int[]>(r, "characRank"),
            GetTransData<int[]>(r, "weaponId"), ToIntArrays(GetTransData<JsonArray>(r, "weaponTypes")), ToIntArrays(GetTransData<JsonArray>(r, "weaponStats")),
            GetTransData<int[]>(r, "score"), GetTransData<int[]>(r, "transcends"));
    }

    public Coroutine WaitGetClimbRewards(bool isClear, MySecurityInt stageId, MySecurityInt lastWave, int mainSkillType, MySecurityInt getSoul, MySecurityInt getDarkSoul,
        MySecurityInt useSoul, MySecurityInt useDarkSoul, MySecurityInt seconds, MySecurityInt lastFlowTime, int[] mvpCharacIds, MySecurityInt[] climbTopDatas)
    {
        return Send("ReqGetClimbRewards", delegate (Dictionary<string, object> res)
        {
            // Rewards and account state are applied first, then the stored rank data is replaced,
            // which SetRanks later shows as the player's own entry.
            List<ResourceData> rewards = GetListAndAccount(res, ResourceLogType.NormalStage);
            int[] rank = GetTransData<int[]>(res, "rank");
            PlayerData.Instance.myClimbRankData = new ClimbRankData(rank[0], rank[1], GetTransData<int[]>(res, "score"));
            // 결과 화면은 이번 판의 점수(보낸 열 그대로)를 보인다. 응답의 score는 랭크의 최고 기록.
            int[] runScore = { lastFlowTime.Value, lastWave.Value, seconds.Value, climbTopDatas[0].Value, climbTopDatas[1].Value, climbTopDatas[2].Value, climbTopDatas[3].Value, climbTopDatas[4].Value };
            ResultManager.ClimbTopResultData result = new ResultManager.ClimbTopResultData(GetTransData<int>(res, "totalScore"), new ClimbScoreInform(runScore));
            ResultManager.Instance.SuccessGetRewardData(false, GetTransData<int>(res, "bestSecs"), rewards, result);
        }, "isClear", isClear, "stageId", stageId, "lastWave", lastWave, "mainSkillType", mainSkillType, "getSoul", getSoul, "getDarkSoul", getDarkSoul,
            "useSoul", useSoul, "useDarkSoul", useDarkSoul, "seconds", seconds, "lastFlowTime", lastFlowTime, "mvpCharacIds", mvpCharacIds, "climbTopDatas", climbTopDatas);
    }

    // 랭킹 목록 응답 [{rank, totalScore, 정보...}]을 탑 랭킹 창에 넣는다.
    void SetRanks(JsonArray ranks, int min, bool isStartFirst, bool isGetMyData, bool isUping)
    {
        // Scores and player summaries are built in parallel arrays in reply order.
        int[] score = new int[ranks.Count];
        ClimbSpecData[] specs = new ClimbSpecData[ranks.Count];
        for (int i = 0; i < ranks.Count; i++)
        {
            Dictionary<string, object> r = ranks[i] as Dictionary<string, object>;
            score[i] = GetTransData<int>(r, "totalScore");
            specs[i] = GetClimbSpecData(r);
        }
        // The first entry's rank replaces min. Ten entries starting at rank 11 report the range 11
        // to 20, and an empty list passes the requested min with an end of min - 1.
        if (ranks.Count > 0)
            min = GetTransData<int>(ranks[0] as Dictionary<string, object>, "rank");
        ClimbTopLobby.Instance.climbTopWindow.SuccessGetRanks(isStartFirst, isGetMyData, isUping, min, min + ranks.Count - 1, PlayerData.Instance.myClimbRankData, score, specs);
    }

    public Coroutine WaitGetRanks(bool isUping, int min, int max, bool isIncludeMyData)
    {
        return Send("ReqGetRanks", delegate (Dictionary<string, object> res)
        {
            // A request starting at rank 1 or lower is treated as the start of the list.
            SetRanks(GetTransData<JsonArray>(res, "ranks"), min, min <= 1, isIncludeMyData, isUping);
        }, "isUping", isUping, "min", min, "max", max, "isIncludeMyData", isIncludeMyData);
    }

    public Coroutine WaitSearchRank(string name)
    {
        return Send("ReqSearchRank", delegate (Dictionary<string, object> res)
        {
            JsonArray ranks = GetTransData<JsonArray>(res, "ranks");
            // An empty result opens the not-found message and skips SetRanks, so the current list
            // is kept.
            if (ranks.Count == 0)
            {
                ClimbTopLobby.Instance.climbTopWindow.CantFindTargetInform();
                return;
            }
            SetRanks(ranks, 0, true, false, false);
            ClimbTopLobby.Instance.climbTopWindow.FindUserAndOpenInform(name);
        }, "name", name);
    }

    /// <summary>
    /// Each row is read as pairs: [5, 100, 7, 2] gives (5, 100) and (7, 2), and an odd trailing
    /// value is dropped.
    /// </summary>
    IntVector2[][] ToIntVectors(JsonArray ja)
    {
        int[][] rows = ToIntArrays(ja);
        IntVector2[][] vecs = new IntVector2[rows.Length][];
        for (int i = 0; i < rows.Length; i++)
        {
            vecs[i] = new IntVector2[rows[i].Length / 2];
            for (int j = 0; j < vecs[i].Length; j++)
                vecs[i][j] = new IntVector2(rows[i][j * 2], rows[i][j * 2 + 1]);
        }
        return vecs;
    }

    public Coroutine WaitGetRewadList(bool isRequiredFromAnother = true)
    {
        return Send("ReqGetRankRewardList", delegate (Dictionary<string, object> res)
        {
            ClimbTopWindow climbTopWindow = ClimbTopLobby.Instance.climbTopWindow;
            // With isRequiredFromAnother false the climb window's own reward list is used.
            // Otherwise the rule window's list is used when StageState is 12, and the post
            // window's climb result list in every other case.
            RankRewardsWindow window = !isRequiredFromAnother ? climbTopWindow.rankRewardWindow
                : (LobbyManager.Instance.StageState == 12 ? climbTopWindow.ruleWindow.rankRewardWindow : PostLobby.Instance.postWindow.climbTopResultWindow.rankRewardWindow);
            window.SuccessGetRankRewardList(isRequiredFromAnother, ToIntVectors(GetTransData<JsonArray>(res, "rewards")));
        });
    }

    public Coroutine WaitGetAbyssRewardList()
    {
        return Send("ReqGetAbyssRewardList", delegate (Dictionary<string, object> res)
        {
            // Level, stage count and the paired reward rows go to the abyss window together.
            AbyssLobby.Instance.abyssWindow.SuccessGetRewardList(GetTransData<int>(res, "level"), GetTransData<int>(res, "stageCount"), ToIntVectors(GetTransData<JsonArray>(res, "rewards")));
        });
    }

    public Coroutine WaitRecvAbyssReward(int stageId, int seconds)
    {
        return Send("ReqRecvAbyssReward", delegate (Dictionary<string, object> res)
        {
            // The result screen gets the abyss rewards after account fields are synced; the first
            // argument is always false here.
            ResultManager.Instance.SuccessGetRewardData(false, GetTransData<int>(res, "bestSecs"), GetListAndAccount(res, ResourceLogType.Abyss_FloorReward));
        }, "stageId", stageId, "seconds", seconds);
    }

    public Coroutine WaitRecvAbyssRanking(int startRank, Action<AbyssRankData[]> callback)
    {
        return Send("ReqRecvAbyssRanking", delegate (Dictionary<string, object> res)
        {
            JsonArray ranks = GetTransData<JsonArray>(res, "ranks");
            // One AbyssRankData per reply entry, in reply order, filled field by field from each
            // entry's keys.
            AbyssRankData[] list = new AbyssRankData[ranks.Count];
            for (int i = 0; i < ranks.Count; i++)
            {
                Dictionary<string, object> r = ranks[i] as Dictionary<string, object>;
                list[i] = new AbyssRankData();
                list[i].ranking = GetTransData<int>(r, "ranking");
                list[i].userName = GetTransData<string>(r, "userName");
                list[i].floor = GetTransData<int>(r, "floor");
                list[i].accuPlayTime = GetTransData<int>(r, "accuPlayTime");
                list[i].userLevel = GetTransData<int>(r, "userLevel");
            }
            callback(list);
        }, "startRank", startRank);
    }
}
