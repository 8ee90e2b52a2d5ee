/*
 * Runs the last phase of the abyss stage. A pooled nucleus monster is prepared on load and brought
 * out either when the wave reaches StageManager.totalWave or when the player summons it early. An
 * early summon kills the remaining non-event monsters one at a time, spawns the final boss and
 * then the nucleus. PopNucleus makes room around the origin, applies stage stats and resistance
 * components, and activates the nucleus. GameClear ends the game with a win once the final-wave
 * boss dies, and PlayManager events hooked in Awake and Start connect these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbyssStageManager : Singleton<AbyssStageManager>
{
    const string s_Nucleus = "mon_Nucleus";
    const string s_Key = "mon_Key";

    public MySecurityFloat reduceNucleusHpAmount = null;

    GameObject _popKey;

    protected bool _isSummoned;

    void OnDestroy()
    {
        base.OnDestroy();

        DestroyLink.Play(this);
    }

    void Awake()
    {
        // The nucleus is created once and kept hidden in the object pool under s_Nucleus, so
        // PopNucleus can fetch it later by that name.
        ObjBase nuc = GameManager.Instance.LoadPrefab("Abyss/Prefabs/mon_Nucleus", PlayManager.Instance.transform, Vector3.zero, Vector3.one).GetComponent<ObjBase>();
        nuc.SetName(s_Nucleus);
        nuc.GetComponent<Character>().myAnimation.MaximumAnimationCount = 9;
        nuc.GetComponent<Character>().myAnimation.isIgnoreMotion = true;
        // Registers ten frame names for index 390 in each of three animation sets, using the
        // prefixes c390i, c390r and c390a.
        for (int i = 0; i < 3; ++i)
        {
            GameManager.Instance.s_CharAniNames[i][390] = new string[10];
            for (int j = 0; j < 10; ++j)
            {
                switch (i)
                {
                    case 0: GameManager.Instance.s_CharAniNames[0][390][j] = "c390i" + j; break;
                    case 1: GameManager.Instance.s_CharAniNames[1][390][j] = "c390r" + j; break;
                    default: GameManager.Instance.s_CharAniNames[2][390][j] = "c390a" + j; break;
                }
            }
        }
        BaseObjPoolManager.HidePushList(s_Nucleus, nuc);
        print("Nucleus Make!");

        // The key starts 1000 units to the right under PlayManager's transform and stays active
        // until the last wave.
        _popKey = GameManager.Instance.LoadPrefab("Abyss/Prefabs/Key", PlayManager.Instance.transform, Vector3.right * 1000f, Vector3.one);
        _popKey.name = s_Key;
        _popKey.SetActive(true);

        PlayManager.Instance.ac_cp_bossKillBonus += GameClear;
    }

    void Start()
    {
        PlayManager.Instance.ac_np_waveBonus += ProcessWave;
        // When the stage already starts at or past the last wave, the key is hidden straight away.
        if (PlayManager.Instance.StageLevel.Value >= StageManager.Instance.totalWave)
        {
            _popKey.SetActive(false);
        }
    }

    void ProcessWave(int curWave, int restSec)
    {
        if (curWave >= StageManager.Instance.totalWave)
        {
            if (_popKey != null) _popKey.SetActive(false);
            PopNucleus();
        }
    }

    public void ClickedSummonNucleus()
    {
        // This guard makes the kill-and-summon sequence run only once per manager.
        if (_isSummoned) return;
        _isSummoned = true;

        StartCoroutine(_AllKillAndPopNucleus());
    }

    IEnumerator _AllKillAndPopNucleus()
    {
        PlayManager.Instance.timerStatus = 1;
        PlayManager.Instance.IsPoppingMonsters = false;
        List<Character> mons = MonsterManager.Instance.monsterList;
        // The non-null, non-event monsters are copied first, so the kill loop walks a fixed list.
        // Each one takes ten times its current HP as magical damage, 0.05 s apart, so 20 monsters
        // take about one second.
        List<Character> myMons = new List<Character>();
        for (int i = 0; i < mons.Count; ++i)
        {
            if (mons[i] == null || mons[i].IsContain(Character.CharacType.Event)) continue;
            myMons.Add(mons[i]);
        }
        for (int i = 0; i < myMons.Count; ++i)
        {
            yield return new WaitForSeconds(0.05f);
            myMons[i].hp.GetMagicalDamage(null, myMons[i].hp.HP * 10f, 10, true, false);
        }
        // Points the boss pointer at the last boss wave and spawns monBoss for the final wave
        // index, totalWave − 1.
        PlayManager.Instance.BossStagePointer = PlayManager.Instance.bossWave.Count - 1;
        PlayManager.Instance.PopMonster("monBoss", StageManager.Instance.totalWave - 1, 0, true, 0, false);

        PopNucleus();
    }

    void PopNucleus()
    {
        ObjBase nuc = BaseObjPoolManager.NoActivePopList(s_Nucleus);
        if (nuc == null) return;

        foreach (Character chara in CharacManager.Instance.characList)
        {
            Vector2 dis = chara.myPos;
            dis.y *= 2f;
            // Characters within radius 5 of the origin, with y counted double, are pushed outward.
            // For example, a character at (1, 0.5) gives dis (1, 1), distance 2 and rate 2, so its
            // target becomes (3, 2.5).
            if (dis.x * dis.x + dis.y * dis.y < 25f)
            {
                float distance = Mathf.Abs(dis.x) + Mathf.Abs(dis.y);
                float rate = 4f / distance;
                chara.run.TargetPos = chara.myPos + dis * rate;
            }
        }
        PlayManager.Instance.PushUsingPos(Location.normal, Vector3.zero, 10);

        int totalWave = StageManager.Instance.totalWave;
        // The nucleus stats come from monsterInform[totalWave], the entry after the final wave's.
        MonsterInform inf = StageManager.Instance.monsterInform[totalWave];
        Character nuChara = nuc.GetComponent<Character>();
        PlayManager.Instance.UpdateMonsterInform(nuChara, inf);
        if (reduceNucleusHpAmount != null)
        {
            // reduceNucleusHpAmount is a fraction of the base HP, so 1000 HP with 0.2 starts at
            // 800.
            nuChara.hp.HP = inf.hp.Value - inf.hp.Value * reduceNucleusHpAmount.Value;
        }
        nuChara.monRun.RunSpeed = 4f;
        nuc.GetComponent<Boss>().EventIdx = EventManager.Instance.KillBoss(nuChara.id);

        Mon_AntiAirbone m_Air = nuc.GetComponent<Mon_AntiAirbone>();
        // Each resistance component is reused if it is already there and added otherwise, then set
        // with its own id.
        if (m_Air == null) m_Air = nuc.go.AddComponent<Mon_AntiAirbone>();
        m_Air.Set(314);

        Mon_AntiStun m_Sft = nuc.go.GetComponent<Mon_AntiStun>();
        if (m_Sft == null) m_Sft = nuc.go.AddComponent<Mon_AntiStun>();
        m_Sft.Set(315);

        AntiIce_Mon anIce = nuc.go.GetComponent<AntiIce_Mon>();
        if (anIce == null) anIce = nuc.go.AddComponent<AntiIce_Mon>();
        anIce.Set(313);

        Mon_MakeAntiDamageToAll anDmgAll = nuc.go.GetComponent<Mon_MakeAntiDamageToAll>();
        if (anDmgAll == null) anDmgAll = nuc.go.AddComponent<Mon_MakeAntiDamageToAll>();
        anDmgAll.Set(900);

		if (PlayManager.Instance.ac_cp_monBonus != null) PlayManager.Instance.ac_cp_monBonus(nuChara, 0);

        nuc.tf.localPosition = Vector3.zero;
        nuc.go.SetActive(true);
    }

    void GameClear(Character bossCharac)
    {
        // Only the boss from monsterInform[totalWave − 1] triggers a win. Other boss kills
        // reported through the same event are ignored.
        if (bossCharac.id == StageManager.Instance.monsterInform[StageManager.Instance.totalWave - 1].monId)
        {
            PlayManager.Instance.GameOver(true);
        }
    }
}
