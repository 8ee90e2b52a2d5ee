using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Saves a running stage when the player leaves the game and resumes it on the next start.
/// The save goes to PlayerPrefs: "isSaved" (1 while a save waits), "stageId", "version" (the
/// lobby drops a save made by another version), "managerData" (PlayManager's own values: wave,
/// timers, souls, upgrades, the used tiles, ..., the quests on display and the mana) and "data"
/// (the units on the field: characters with their place and attack, monsters with their place on the path
/// and hp, and the buffs of each as BuffSerializer). Both are JSON.
/// Before a save, preSaveAction lets units take off what must not be kept (effects, callbacks,
/// counts) and afterSaveAction puts it back. PlayManager's Start runs Load when the scene opened
/// on a save (GameManager.isLoadingIngame), then gives the buffs again from each unit's
/// GetBuffAllInform.buffSerializer and clears the save.
/// One lives in the Play scene; Instance is null elsewhere.
/// </summary>
public class SaveAndLoad : MonoBehaviour
{
    private static SaveAndLoad _instance;

    public static SaveAndLoad Instance
    {
        get { return _instance; }
    }

    public Action preSaveAction;
    public Action afterSaveAction;

    public bool isLoadFailed;
    public bool isSavedComplete;

    private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #region Save

    public void Save()
    {
        isSavedComplete = false;
        if (preSaveAction != null)
        {
            preSaveAction();
        }

        string managerData = null;
        string data = null;
        try
        {
            JsonObject manager = new JsonObject();
            JsonObject playManager = SaveFields(PlayManager.Instance, typeof(PlayManager));
            foreach (string screenState in ScreenStateFields(playManager))
            {
                playManager.Remove(screenState);
            }
            manager["playManager"] = playManager;
            manager["quests"] = SaveQuests();
            manager["mana"] = SaveFields(ManaManager.Instance, typeof(ManaManager));
            managerData = manager.ToJsonString();

            JsonObject units = new JsonObject();
            units["units"] = SaveUnits();
            data = units.ToJsonString();
        }
        catch (Exception e)
        {
            // Nothing is written, so the next start begins a new run; quitting still goes on.
            Debug.LogError("SaveAndLoad: " + e);
        }
        finally
        {
            if (afterSaveAction != null)
            {
                afterSaveAction();
            }
        }

        if (managerData == null || data == null)
        {
            isSavedComplete = true;
            return;
        }
        PlayerPrefs.SetInt("stageId", PlayManager.Instance.stageId.Value);
        PlayerPrefs.SetString("version", PlayerData.Instance.myVersion);
        PlayerPrefs.SetString("managerData", managerData);
        PlayerPrefs.SetString("data", data);
        PlayerPrefs.SetInt("isSaved", 1);
        isSavedComplete = true;
    }

    /// <summary>
    /// What the camera and the finger were doing (the zone in view, camera places, touches and
    /// drags) and the pauses held (timeCount, timeAmount, PausedTimeVal) belong to the screen, not
    /// to the stage: a resumed stage starts with the camera on the field, as Awake sets it, and
    /// its own pauses, as Start counts them.
    /// </summary>
    private static List<string> ScreenStateFields(JsonObject fields)
    {
        List<string> names = new List<string>();
        foreach (KeyValuePair<string, JsonNode> field in fields)
        {
            string name = field.Key.ToLowerInvariant();
            if (name == "_location" || name.Contains("cam") || name.Contains("touch") || name.Contains("dragg") || name.Contains("click") || name == "timecount" || name == "timeamount" || name.Contains("pausedtimeval"))
            {
                names.Add(field.Key);
            }
        }
        return names;
    }

    private static JsonArray SaveQuests()
    {
        JsonArray quests = new JsonArray();
        foreach (DisplayQuestItem item in FindObjectsOfType(typeof(DisplayQuestItem)))
        {
            if (item.questInform == null || !item.gameObject.activeSelf)
            {
                continue;
            }
            JsonObject q = new JsonObject();
            q["questType"] = item.questInform.questType.Value;
            q["rewardType"] = (int)item.questInform.rewardType;
            q["rewardCount"] = item.questInform.rewardCount.Value;
            q["frameCount"] = item.FrameCount;
            q["killCount"] = (int)typeof(DisplayQuestItem).GetField("_curQuestKillCount", FIELD_FLAGS).GetValue(item);
            quests.Add(q);
        }
        return quests;
    }

    private static JsonArray SaveUnits()
    {
        JsonArray units = new JsonArray();
        foreach (Character charac in CharacManager.Instance.characList)
        {
            // Clones end on their own timer and are not kept.
            if (charac == null || charac.IsContain(Character.CharacType.Clone))
            {
                continue;
            }
            JsonObject u = new JsonObject();
            u["kind"] = PlayManager.s_CharacName;
            u["id"] = charac.id;
            u["x"] = charac.myPos.x;
            u["y"] = charac.myPos.y;
            u["location"] = (int)charac.run.MyLocation;
            u["atkPower"] = charac.attack.OriAttackPower.Value;
            u["buffs"] = SaveBuffs(charac);
            units.Add(u);
        }
        foreach (Character mon in MonsterManager.Instance.monsterList)
        {
            if (mon == null)
            {
                continue;
            }
            JsonObject u = new JsonObject();
            u["kind"] = mon.hp.isBoss ? PlayManager.s_MonsterBossName : PlayManager.s_MonsterName;
            u["id"] = mon.id;
            u["distance"] = Mathf.RoundToInt(mon.monRun.TotDistanceRun);
            u["hp"] = mon.hp.HP;
            u["curHp"] = mon.hp.CurHp;
            u["buffs"] = SaveBuffs(mon);
            units.Add(u);
        }
        return units;
    }

    private static JsonNode SaveBuffs(Character charac)
    {
        BuffAllInformSerializer bais = new BuffAllInformSerializer(charac.GetBuffAllInform);
        return Encode(bais.buff, typeof(List<BuffSerializer>));
    }

    #endregion

    #region Load

    /// <summary>
    /// Rebuilds the saved stage: the units first, then PlayManager's values over them, so the
    /// counts the units' own pops changed come back as saved. isLoadFailed tells a save that
    /// could not be read.
    /// </summary>
    public IEnumerator Load()
    {
        isLoadFailed = false;
        JsonObject manager = null;
        JsonArray units = null;
        try
        {
            manager = JsonNode.Parse(PlayerPrefs.GetString("managerData")) as JsonObject;
            JsonObject data = JsonNode.Parse(PlayerPrefs.GetString("data")) as JsonObject;
            units = data == null ? null : data["units"] as JsonArray;
        }
        catch (Exception e)
        {
            Debug.LogError("SaveAndLoad: " + e.Message);
        }
        if (manager == null || units == null || !(manager["playManager"] is JsonObject))
        {
            isLoadFailed = true;
            yield break;
        }

        List<KeyValuePair<JsonObject, Character>> placed = new List<KeyValuePair<JsonObject, Character>>();
        List<JsonObject> monsters = new List<JsonObject>();
        try
        {
            foreach (JsonNode node in units)
            {
                JsonObject u = node as JsonObject;
                if ((string)u["kind"] == PlayManager.s_CharacName)
                {
                    Character charac = LoadCharac(u);
                    if (charac != null)
                    {
                        placed.Add(new KeyValuePair<JsonObject, Character>(u, charac));
                    }
                }
                else
                {
                    monsters.Add(u);
                    LoadMonster(u);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SaveAndLoad: " + e);
            isLoadFailed = true;
            yield break;
        }

        // Units join the managers' lists when they start, on the next frame.
        yield return null;

        try
        {
            MatchMonsters(monsters, placed);
            foreach (KeyValuePair<JsonObject, Character> p in placed)
            {
                SetBuffs(p.Value, p.Key["buffs"]);
            }

            LoadFields(PlayManager.Instance, typeof(PlayManager), (JsonObject)manager["playManager"]);
            // The units' figures, counted by LoadCharac at level 1, again at the loaded levels.
            foreach (Character charac in CharacManager.Instance.characList)
            {
                charac.attack.UpdateData(false);
            }
            LoadQuests(manager["quests"] as JsonArray);
            PlayManager.Instance.UpdateMonCount();
            // The event manager, the play UI (and the climb-top manager, the artifacts) and the
            // mana stay off while a save loads; the loaded stage turns them on, as a new start does.
            PlayManager.Instance.PopPlayObjects(GameManager.Instance.GetIngameStageType(PlayManager.Instance.stageId.Value));
            LoadFields(ObjectPoolManager.Pop("ManaManager", Vector3.zero).GetComponent<ManaManager>(), typeof(ManaManager), (JsonObject)manager["mana"]);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveAndLoad: " + e);
            isLoadFailed = true;
        }
    }

    private static Character LoadCharac(JsonObject u)
    {
        ObjBase ob = BaseObjPoolManager.NoActivePop(PlayManager.s_CharacName);
        if (ob == null)
        {
            return null;
        }
        PlayManager pm = PlayManager.Instance;
        int characId = (int)u["id"];
        Vector2 pos = new Vector2((float)u["x"], (float)u["y"]);

        Character charac = ob.GetComp<Character>(PlayManager.s_Character);
        charac.run.MyLocation = (Location)(int)u["location"];
        charac.myAnimation.SortingOrder = Mathf.RoundToInt(-pos.y * 10f);
        charac.ReInitStat(characId, pm.characterInform[characId], true, false);
        charac.run.TargetPos = pos;
        charac.myPos = pos;
        EmptySingleton<p_TfManager>.Instance.Pos(ob.tf, pos);
        ob.go.SetActive(true);
        charac.attack.OriAttackPower = new MySecurityFloat((float)u["atkPower"]);
        return charac;
    }

    private static void LoadMonster(JsonObject u)
    {
        int monId = (int)u["id"];
        MonsterInform[] informs = StageManager.Instance.monsterInform;
        for (int i = 0; i < informs.Length; i++)
        {
            if (informs[i] != null && informs[i].monId == monId)
            {
                // Compulsion: a pop outside the wave schedule, so the wave counts stay as saved.
                PlayManager.Instance.PopMonster((string)u["kind"], i, 0, true, (int)u["distance"], false);
                return;
            }
        }
    }

    /// <summary>
    /// Gives each saved monster record its hp and buffs: the live monster of the same id nearest
    /// to the saved place on the path.
    /// </summary>
    private static void MatchMonsters(List<JsonObject> monsters, List<KeyValuePair<JsonObject, Character>> placed)
    {
        List<Character> free = new List<Character>(MonsterManager.Instance.monsterList);
        foreach (JsonObject u in monsters)
        {
            int monId = (int)u["id"];
            float distance = (int)u["distance"];
            Character best = null;
            float bestGap = float.MaxValue;
            foreach (Character mon in free)
            {
                float gap = Mathf.Abs(mon.monRun.TotDistanceRun - distance);
                if (mon.id == monId && gap < bestGap)
                {
                    best = mon;
                    bestGap = gap;
                }
            }
            if (best == null)
            {
                continue;
            }
            free.Remove(best);
            best.hp.HP = (float)u["hp"];
            best.hp.CurHp = (float)u["curHp"];
            placed.Add(new KeyValuePair<JsonObject, Character>(u, best));
        }
    }

    private static readonly FieldInfo s_BuffAllInformField = typeof(Character).GetField("_buffAllInform", FIELD_FLAGS);

    private static void SetBuffs(Character charac, JsonNode buffs)
    {
        BuffAllInformSerializer bais = new BuffAllInformSerializer();
        bais.buff = (List<BuffSerializer>)Decode(buffs, typeof(List<BuffSerializer>), null);
        s_BuffAllInformField.SetValue(charac, bais.Value);
    }

    private static void LoadQuests(JsonArray quests)
    {
        if (quests == null || DisplayManager.Instance == null)
        {
            return;
        }
        FieldInfo frameField = typeof(DisplayQuestItem).GetField("_frameCount", FIELD_FLAGS);
        FieldInfo endField = typeof(DisplayBase).GetField("_endTimeFrame", FIELD_FLAGS);
        FieldInfo waitField = typeof(DisplayBase).GetField("_waitDelTimeFrame", FIELD_FLAGS);
        foreach (JsonNode node in quests)
        {
            JsonObject q = (JsonObject)node;
            Srlz_QuestInform inform = new Srlz_QuestInform(new MySecurityInt((int)q["questType"]),
                (RewardsType)(int)q["rewardType"], new MySecurityInt((int)q["rewardCount"]));
            // A boss's quest (type below 390) is shown again by the loaded boss's pop, tied to that
            // boss: it takes the saved time instead of a second one.
            int id = -1;
            foreach (DisplayQuestItem item in FindObjectsOfType(typeof(DisplayQuestItem)))
            {
                if (inform.questType.Value < 390 && item.questInform.questType.Value == inform.questType.Value)
                {
                    id = item.id;
                }
            }
            if (id < 0)
            {
                id = DisplayManager.Instance.DisplayQuest(inform);
            }
            if (id < 0)
            {
                continue;
            }
            foreach (DisplayQuestItem item in FindObjectsOfType(typeof(DisplayQuestItem)))
            {
                if (item.id == id)
                {
                    frameField.SetValue(item, (int)q["frameCount"]);
                    // Shown as long as the quest has left (and DisplayQuest's 90 frames after), also
                    // when it was shown before the stage's timer came back.
                    endField.SetValue(item, PlayManager.Instance.TimerFrame + (int)q["frameCount"]);
                    waitField.SetValue(item, PlayManager.Instance.TimerFrame + (int)q["frameCount"] + 90);
                    break;
                }
            }
            int killCount = (int)q["killCount"];
            if (killCount > 0)
            {
                DisplayManager.Instance.GetScore(id, killCount);
            }
        }
    }

    #endregion

    #region Values

    /// <summary>
    /// A class's own fields that hold values (numbers, flags, text, MySecurityInt/Float, vectors,
    /// and arrays, lists and [Serializable] records of those); references to objects of the scene
    /// and callbacks are not values and are left out.
    /// </summary>
    public static JsonObject SaveFields(object obj, Type type)
    {
        JsonObject fields = new JsonObject();
        foreach (FieldInfo f in type.GetFields(FIELD_FLAGS))
        {
            if (f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !IsDataType(f.FieldType))
            {
                continue;
            }
            fields[f.Name] = Encode(f.GetValue(obj), f.FieldType);
        }
        return fields;
    }

    /// <summary>
    /// Puts saved values back into the fields of the same names; MySecurityInt and MySecurityFloat
    /// fields that already hold one keep it and take the saved value.
    /// </summary>
    public static void LoadFields(object obj, Type type, JsonObject fields)
    {
        foreach (FieldInfo f in type.GetFields(FIELD_FLAGS))
        {
            JsonNode node;
            if (f.IsLiteral || f.IsInitOnly || !IsDataType(f.FieldType) || !fields.TryGetPropertyValue(f.Name, out node))
            {
                continue;
            }
            f.SetValue(obj, Decode(node, f.FieldType, f.GetValue(obj)));
        }
    }

    private static readonly Dictionary<Type, bool> s_ValueTypes = new Dictionary<Type, bool>();

    private static bool IsDataType(Type t)
    {
        lock (s_ValueTypes)
        {
            bool result;
            if (s_ValueTypes.TryGetValue(t, out result))
            {
                return result;
            }
            // Seeded first, so a record that holds itself ends instead of looping.
            s_ValueTypes[t] = false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(MySecurityInt) || t == typeof(MySecurityFloat))
            {
                result = true;
            }
            else if (t.IsArray)
            {
                result = t.GetArrayRank() == 1 && IsDataType(t.GetElementType());
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                result = IsDataType(t.GetGenericArguments()[0]);
            }
            else if ((t.IsValueType || t.IsSerializable) && t != typeof(object) && !t.IsAbstract && !t.IsInterface
                && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                result = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !IsDataType(f.FieldType))
                    {
                        result = false;
                        break;
                    }
                }
            }
            s_ValueTypes[t] = result;
            return result;
        }
    }

    public static JsonNode Encode(object v, Type t)
    {
        if (v == null)
        {
            return null;
        }
        if (t == typeof(string) || t == typeof(char))
        {
            return JsonValue.Create(v.ToString());
        }
        if (t == typeof(bool))
        {
            return JsonValue.Create((bool)v);
        }
        if (t == typeof(long) || t == typeof(ulong))
        {
            // Kept whole: a double would round big values such as DateTime ticks.
            return JsonValue.Create(v.ToString());
        }
        if (t.IsEnum || t.IsPrimitive)
        {
            double d = Convert.ToDouble(v);
            // JSON has no NaN or infinity, so those are kept as text.
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                return JsonValue.Create(d.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return JsonValue.Create(d);
        }
        if (t == typeof(MySecurityInt))
        {
            return JsonValue.Create(((MySecurityInt)v).Value);
        }
        if (t == typeof(MySecurityFloat))
        {
            return JsonValue.Create(((MySecurityFloat)v).Value);
        }
        if (t.IsArray || v is IList)
        {
            Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            JsonArray arr = new JsonArray();
            foreach (object e in (IList)v)
            {
                arr.Add(Encode(e, elem));
            }
            return arr;
        }
        JsonObject o = new JsonObject();
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) == 0)
            {
                o[f.Name] = Encode(f.GetValue(v), f.FieldType);
            }
        }
        return o;
    }

    public static object Decode(JsonNode node, Type t, object current)
    {
        if (node == null)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        if (t == typeof(string))
        {
            return node.GetValue<string>();
        }
        if (t == typeof(char))
        {
            return node.GetValue<string>()[0];
        }
        if (t == typeof(bool))
        {
            return node.GetValue<bool>();
        }
        if (t == typeof(long))
        {
            return long.Parse(node.GetValue<string>());
        }
        if (t == typeof(ulong))
        {
            return ulong.Parse(node.GetValue<string>());
        }
        if (t.IsEnum)
        {
            return Enum.ToObject(t, Convert.ToInt64(node.GetValue<double>()));
        }
        if (t.IsPrimitive)
        {
            double d = node.GetValueKind() == System.Text.Json.JsonValueKind.String
                ? double.Parse(node.GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture)
                : node.GetValue<double>();
            return Convert.ChangeType(d, t);
        }
        if (t == typeof(MySecurityInt))
        {
            int value = Convert.ToInt32(node.GetValue<double>());
            if (current == null)
            {
                return new MySecurityInt(value);
            }
            ((MySecurityInt)current).Value = value;
            return current;
        }
        if (t == typeof(MySecurityFloat))
        {
            float value = (float)node.GetValue<double>();
            if (current == null)
            {
                return new MySecurityFloat(value);
            }
            ((MySecurityFloat)current).Value = value;
            return current;
        }
        if (t.IsArray)
        {
            JsonArray arr = (JsonArray)node;
            Type elem = t.GetElementType();
            Array result = Array.CreateInstance(elem, arr.Count);
            for (int i = 0; i < arr.Count; i++)
            {
                result.SetValue(Decode(arr[i], elem, null), i);
            }
            return result;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            JsonArray arr = (JsonArray)node;
            Type elem = t.GetGenericArguments()[0];
            IList result = (IList)Activator.CreateInstance(t);
            for (int i = 0; i < arr.Count; i++)
            {
                result.Add(Decode(arr[i], elem, null));
            }
            return result;
        }
        // A record is made without running a constructor, as a deserializer does, then filled.
        object record = RuntimeHelpers.GetUninitializedObject(t);
        JsonObject o = (JsonObject)node;
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            JsonNode fieldNode;
            if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && o.TryGetPropertyValue(f.Name, out fieldNode))
            {
                f.SetValue(record, Decode(fieldNode, f.FieldType, null));
            }
        }
        return record;
    }

    #endregion
}
