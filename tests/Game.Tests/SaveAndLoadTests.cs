using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Saving a running stage and resuming it: what SaveAndLoad.Save writes to PlayerPrefs comes back
/// into a fresh PlayManager through Load, and a unit's buffs come back as BuffSerializer records.
/// The managers are made without their scene (no Awake), holding only what a save reads.
/// </summary>
[Collection("Engine")]
public class SaveAndLoadTests : System.IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static T Blank<T>() { return (T)RuntimeHelpers.GetUninitializedObject(typeof(T)); }

    static void Set(object obj, string field, object value) { obj.GetType().GetField(field, Any).SetValue(obj, value); }

    static object Get(object obj, string field) { return obj.GetType().GetField(field, Any).GetValue(obj); }

    static void SetStatic(System.Type type, string field, object value) { type.GetField(field, Any).SetValue(null, value); }

    static void SetUpManagers()
    {
        GameManager gm = Blank<GameManager>();
        gm.ran = new System.Random(5);
        GameManager._instance = gm;
        PlayerData pd = Blank<PlayerData>();
        pd.myVersion = "1.3.2";
        SetStatic(typeof(PlayerData), "_instance", pd);
        CharacManager cm = Blank<CharacManager>();
        cm.characList = new List<Character>();
        SetStatic(typeof(CharacManager), "_instance", cm);
        MonsterManager mm = Blank<MonsterManager>();
        mm.monsterList = new List<Character>();
        SetStatic(typeof(MonsterManager), "_instance", mm);
        // What the play scene keeps off while a save loads.
        ObjectPoolManager.Initial();
        ObjectPoolManager.Push("EventManager", new GameObject("EventManager"));
        ObjectPoolManager.Push("UICam", new GameObject("UICam"));
        ObjectPoolManager.Push("ManaManager", new GameObject("ManaManager").AddComponent<ManaManager>().gameObject);
    }

    [Fact]
    public void SavedStageComesBackOnLoad()
    {
        SetUpManagers();
        PlayManager running = Blank<PlayManager>();
        running.stageId = new MySecurityInt(205);
        Set(running, "_stageLevel", new MySecurityInt(12));
        Set(running, "_soul", new MySecurityInt(3456));
        Set(running, "_darkSoul", new MySecurityInt(7));
        Set(running, "_flowTime", new MySecurityInt(17));
        Set(running, "_timerFrame", 54321);
        Set(running, "_waveTimer", 40);
        Set(running, "_isPoppingMonsters", true);
        Set(running, "_curSpeedId", 3);
        Set(running, "_questPercent", 0.85f);
        running.classLevel = new int[] { 0, 1, 2, 3, 0, 0, 0, 5 };
        running.usingPos = new int[][][] { new int[][] { new int[] { 0, 1 }, new int[] { 1, 0 } } };
        Set(running, "_curClearRewards", new List<int[]> { new int[] { 5000, 100 } });
        PlayManager._instance = running;

        SaveAndLoad saveAndLoad = new GameObject("SaveAndLoad").AddComponent<SaveAndLoad>();
        Assert.Same(saveAndLoad, SaveAndLoad.Instance);
        int pre = 0, after = 0;
        saveAndLoad.preSaveAction += () => pre++;
        saveAndLoad.afterSaveAction += () => after++;

        saveAndLoad.Save();

        Assert.True(saveAndLoad.isSavedComplete);
        Assert.Equal(1, pre);
        Assert.Equal(1, after);
        Assert.Equal(1, PlayerPrefs.GetInt("isSaved"));
        Assert.Equal(205, PlayerPrefs.GetInt("stageId"));
        Assert.Equal("1.3.2", PlayerPrefs.GetString("version"));

        // The next start: a fresh PlayManager whose soul counter was made in Awake.
        PlayManager resumed = Blank<PlayManager>();
        MySecurityInt soul = new MySecurityInt(0);
        Set(resumed, "_soul", soul);
        PlayManager._instance = resumed;
        System.Collections.IEnumerator load = saveAndLoad.Load();
        while (load.MoveNext()) { }

        Assert.False(saveAndLoad.isLoadFailed);
        Assert.Same(soul, Get(resumed, "_soul"));
        Assert.Equal(3456, soul.Value);
        Assert.Equal(12, ((MySecurityInt)Get(resumed, "_stageLevel")).Value);
        Assert.Equal(7, ((MySecurityInt)Get(resumed, "_darkSoul")).Value);
        Assert.Equal(17, resumed.FlowTime);
        Assert.Equal(54321, resumed.TimerFrame);
        Assert.Equal(40, resumed.WaveTimer);
        Assert.True(resumed.IsPoppingMonsters);
        Assert.Equal(3, (int)Get(resumed, "_curSpeedId"));
        Assert.Equal(0.85f, (float)Get(resumed, "_questPercent"));
        Assert.Equal(new int[] { 0, 1, 2, 3, 0, 0, 0, 5 }, resumed.classLevel);
        Assert.Equal(1, resumed.usingPos[0][0][1]);
        Assert.Equal(new int[] { 5000, 100 }, ((List<int[]>)Get(resumed, "_curClearRewards"))[0]);

        // A save that cannot be read is reported, and the play scene sends the player back.
        PlayerPrefs.SetString("data", "{broken");
        load = saveAndLoad.Load();
        while (load.MoveNext()) { }
        Assert.True(saveAndLoad.isLoadFailed);
        Object.DestroyImmediate(saveAndLoad.gameObject);
    }

    static int Monsters { get { return MonsterManager.Instance.monsterList.Count; } }

    static int Units { get { return CharacManager.Instance.characList.Count; } }

    static int Quests { get { return Object.FindObjectsOfType(typeof(DisplayQuestItem)).Length; } }

    // Each unit's id, attack power and attack rate (frames), in one order.
    static string Figures { get { return string.Join(" ", CharacManager.Instance.characList.Select(u => u.id + ":" + u.attack.AttackPower.Value + "/" + u.attack.AttackRate.Value).OrderBy(f => f)); } }

    // The stop menu's exit saves the running stage 11 (its boss out, with the boss's quest, its
    // first grade upgraded) and quits. Started again, the lobby offers the saved run, and its
    // continue resumes it where it was at no cost in hearts, the boss's quest shown once, the units
    // at the figures of their grade level; the resumed stage waits in its stop menu, whose
    // continue runs it and whose stop pauses it again.
    [Fact]
    public void AStageLeftFromTheStopMenuIsResumedFromTheLobbysContinue()
    {
        using (GameRun run = LobbyTests.ToLobby())
        {
            MainLobby.Instance.GameStart(new MySecurityInt(11, MySecurity.MySecurityType.none), new MySecurityInt(0, MySecurity.MySecurityType.none), false, new MySecurityInt(5, MySecurity.MySecurityType.none));
            GameRun.Until(() => GameRun.Scene == "Play" && PlayManager.Instance != null && PlayManager.Instance.isGameStart);
            PlayManager pm = PlayManager.Instance;
            GameRun.Until(() => MonsterManager.Instance.monsterList.Contains(pm.bossCharac) && Quests == 1, 300);
            UIEventReceiver ui = GameRun.Live<UIEventReceiver>();
            PlayTests.Tap(pm, pm.gradeUpgraderTf.GetComponent<Character>());
            ui.OnCompose(PlayTests.Button(0));
            GameRun.Until(() => pm.gradeLevel[0] == 2, 2);
            ui.OnStop(null);
            int mana = GameRun.Live<ManaManager>().Mana;
            string figures = Figures;
            int wave = pm.StageLevel.Value, monsters = Monsters, units = Units, flow = pm.FlowTime, hearts = run.Account.money["heart"];
            // When the server's heart clock last started; it moves 180 s on with each heart it gives back.
            int heartClock = run.Account.heartTime - run.Account.heartPassTime;
            Assert.Equal(0f, Time.timeScale);
            ui.OnExitGame(null);
            UnityPlayer.Run(1f);
            Assert.True(UnityPlayer.quit);
            Assert.Equal(1, PlayerPrefs.GetInt("isSaved"));
            Assert.Equal(11, PlayerPrefs.GetInt("stageId"));

            run.Relaunch();
            LobbyTests.TouchToStart();
            LobbyTests.CloseNotice();
            GameRun.Until(() => LobbyManager.Instance.savedDataWindow.activeSelf);
            LobbyManager.Instance.savedDataWindow.transform.Find("continueButton").GetComponent<UIEventTrigger>().OnClick();
            GameRun.Until(() => GameRun.Scene == "Play" && PlayManager.Instance != null && PlayManager.Instance.isGameStart && !GameManager.Instance.isLoadingIngame);
            pm = PlayManager.Instance;
            Assert.False(SaveAndLoad.Instance.isLoadFailed);
            Assert.Equal(wave, pm.StageLevel.Value);
            Assert.Equal(flow, pm.FlowTime);
            Assert.Equal(monsters, Monsters);
            Assert.Equal(units, Units);
            Assert.Equal(figures, Figures);
            Assert.Equal(0, PlayerPrefs.GetInt("isSaved"));
            // No hearts taken; a heart the clock gave back meanwhile counts (one comes every 3 minutes,
            // and the run reaches its third minute about here), read as the server counts them.
            lock (run.Account)
                Assert.Equal(hearts + (run.Account.heartTime - run.Account.heartPassTime - heartClock) / 180, run.Account.money["heart"]);
            Assert.Equal(1, Quests);
            Assert.Equal(mana, GameRun.Live<ManaManager>().Mana);

            ui = GameRun.Live<UIEventReceiver>();
            Assert.True(pm.stopUI.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            ui.OnContinue(null);
            Assert.Equal(1f, Time.timeScale);
            UnityPlayer.Run(5f);
            Assert.True(pm.FlowTime > flow);
            Assert.Equal(1, Quests);
            // The mana runs again.
            Assert.True(GameRun.Live<ManaManager>().Mana > 0);
            ui.OnStop(null);
            Assert.Equal(0f, Time.timeScale);
        }
    }

    // Leaves no save and no scene-less managers behind, so a later start opens as usual.
    public void Dispose()
    {
        PlayerPrefs.SetInt("isSaved", 0);
        PlayerPrefs.SetString("managerData", string.Empty);
        PlayerPrefs.SetString("data", string.Empty);
        GameManager._instance = null;
        PlayManager._instance = null;
        SetStatic(typeof(PlayerData), "_instance", null);
        SetStatic(typeof(CharacManager), "_instance", null);
        SetStatic(typeof(MonsterManager), "_instance", null);
    }

    [Fact]
    public void BuffsAreKeptAsSerializersAndComeBack()
    {
        SetUpManagers();
        Buff buff = Blank<Buff>();
        buff.buffType = BuffType.percentAtkPower;
        buff.debuffType = DebuffType.dotDamage;
        buff.bufId = 3;
        buff.pId = 77;
        buff.wakeUpIdx = 1;
        buff.bufLevel = new MySecurityFloat(0.25f);
        buff.FAmount = new MySecurityFloat(12f);
        buff.endTimerFrame = 9000;
        buff.MyName = "bufParticle2";
        Srlz_BuffAllInform onUnit = new Srlz_BuffAllInform();
        onUnit.buff.Add(buff);

        JsonNode saved = SaveAndLoad.Encode(new BuffAllInformSerializer(onUnit).buff, typeof(List<BuffSerializer>));
        BuffAllInformSerializer back = new BuffAllInformSerializer();
        back.buff = (List<BuffSerializer>)SaveAndLoad.Decode(JsonNode.Parse(saved.ToJsonString()), typeof(List<BuffSerializer>), null);
        Srlz_BuffAllInform loaded = back.Value;

        Assert.Empty(loaded.buff);
        BuffSerializer bs = Assert.Single(loaded.buffSerializer);
        Assert.Equal(BuffType.percentAtkPower, bs.buffType);
        Assert.Equal(DebuffType.dotDamage, bs.debuffType);
        Assert.Equal(3, bs.bufId);
        Assert.Equal(77, bs.pId);
        Assert.Equal(1, bs.wakeUpIdx);
        Assert.Equal(0.25f, bs.bufLevel.Value);
        Assert.Equal(12f, bs.fAmount.Value);
        Assert.Equal(9000, bs.endTimerFrame);
        Assert.Equal("bufParticle2", bs.s_MyName);
    }
}
