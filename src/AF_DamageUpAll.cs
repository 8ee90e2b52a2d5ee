/*
 * Temporarily raises the physical and magical damage percentages on every monster in the regular,
 * boss and event lists, then takes the raise back after a frame count. Fire adds int_upPercent /
 * 100 to both values, records each monster in _buffedMonsters and sets _isFired. MyFixedUpdate
 * counts frames while _isFired is set, and calls Collect once _continueTimerFrame is reached.
 * Collect subtracts the same amount from listed monsters that are in the set, then empties it. If
 * items 308 and 309 are both equipped, Start extends the duration by 1800 frames and Fire shows a
 * ShowEastegg message.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_DamageUpAll : ArtifactSkillBase
{
    public int int_upPercent;
    public int baseTimerFrame;
    public int bonusTimerFrame;

    int _continueTimerFrame;
    bool _isFired;
    int _timerCount;

    protected bool _isEasterEgg;

    GameObject successEffect;
    GameObject failEffect;

    Vector3 _effectPos;

    /// <summary>
    /// This records which monsters got the raise, so Collect subtracts only from those. A monster
    /// sits in the set once even if it is added again.
    /// </summary>
    HashSet<Character> _buffedMonsters = new HashSet<Character>();

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // Frames are turned into seconds with integer division, so 630 frames shows 10.
        informStringList.Add(string.Format(Localization.Get("@AF_DamageUpAllText"), (baseTimerFrame + bonusTimerFrame * level)/60, int_upPercent));
    }

    void Awake()
    {
        BaseAwake();

        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/blessOfGod") as GameObject);
        successEffect.SetActive(false);

        failEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
        failEffect.SetActive(false);
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    void Start()
    {
        BaseStart();

        _continueTimerFrame = baseTimerFrame + bonusTimerFrame * skillLevel;

        bool isDarkmei = false;
        bool isDarkAll = false;
        // Only equipment slots 0 to 2 are checked, and empty (null) slots are skipped.
        for (int i = 0; i < 3; i++)
        {
            var data = PlayerData.Instance.magicEquipData.mds[i];

            if (data == null)
            {
                continue;
            }

            if (data.itemId == 308)
            {
                isDarkmei = true;
            }

            if (data.itemId == 309)
            {
                isDarkAll = true;
            }
        }

        // Both ids must be present in some slot, in any order.
        if (isDarkmei && isDarkAll)
        {
            _isEasterEgg = true;
            // For example, 600 + 60 × 5 = 900 frames becomes 2700 with the bonus.
            _continueTimerFrame += 1800;
        }

        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();

        if (!_isFired)
        {
            return;
        }

        // The counter starts from zero on each run, because it is reset when the limit is reached.
        _timerCount++;
        if (_timerCount >= _continueTimerFrame)
        {
            _timerCount = 0;
            _isFired = false;

            Collect();
        }
    }

    void Fire(Vector2 myPos)
    {
        if (_isEasterEgg)
        {
            ShowEastegg(Localization.Get("@EastEggEnhanceBless"), myPos + Vector2.one * 3f);
        }

        var pos = (Vector3)myPos;
        pos.z = -20f;
        _effectPos = pos;
        // The success effect goes to a fixed point far along x rather than to the cast point. The
        // cast point kept in _effectPos is used by Collect for the end effect.
        successEffect.transform.position = Vector3.right * 1000f;
        successEffect.SetActive(true);

        // For example, 30 becomes 0.3, added to both the physical and magical values.
        float upPercent = int_upPercent * 0.01f;
        var monsters = MonsterManager.Instance.allMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            // Only monsters present in the lists at this moment are raised and recorded; any that
            // appear later are untouched.
            _buffedMonsters.Add(monsters[i]);
            monsters[i].hp.AddPhysicalDamagePercent += upPercent;
            monsters[i].hp.AddMagicalDamagePercent += upPercent;
        }
        monsters = MonsterManager.Instance.allBossMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            _buffedMonsters.Add(monsters[i]);
            monsters[i].hp.AddPhysicalDamagePercent += upPercent;
            monsters[i].hp.AddMagicalDamagePercent += upPercent;
        }
        monsters = MonsterManager.Instance.allEventMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            _buffedMonsters.Add(monsters[i]);
            monsters[i].hp.AddPhysicalDamagePercent += upPercent;
            monsters[i].hp.AddMagicalDamagePercent += upPercent;
        }

        // This is set after the raises are applied, so the timer starts counting from the next
        // fixed update.
        _isFired = true;
    }

    /// <summary>
    /// Undoes Fire by subtracting the same amount from the monsters that received it, and the failure effect
    /// marks the end at the cast point.
    /// </summary>
    void Collect()
    {
        failEffect.transform.position = _effectPos;
        failEffect.SetActive(true);

        float upPercent = int_upPercent * 0.01f;
        var monsters = MonsterManager.Instance.allMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            // A monster that has left all three lists before this point is not visited, so its
            // raise is not subtracted here.
            if (!_buffedMonsters.Contains(monsters[i])) continue;
            monsters[i].hp.AddPhysicalDamagePercent -= upPercent;
            monsters[i].hp.AddMagicalDamagePercent -= upPercent;
        }
        monsters = MonsterManager.Instance.allBossMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!_buffedMonsters.Contains(monsters[i])) continue;
            monsters[i].hp.AddPhysicalDamagePercent -= upPercent;
            monsters[i].hp.AddMagicalDamagePercent -= upPercent;
        }
        monsters = MonsterManager.Instance.allEventMonsterList;
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!_buffedMonsters.Contains(monsters[i])) continue;
            monsters[i].hp.AddPhysicalDamagePercent -= upPercent;
            monsters[i].hp.AddMagicalDamagePercent -= upPercent;
        }
        _buffedMonsters.Clear();
    }
}
