/*
 * This artifact skill drops a fire rain at a position and deals repeated true damage to the
 * monsters inside an elliptical area. Start caches the squared range and the level-scaled power
 * and subscribes Fire. Fire places and shows the effect, then starts the _Fire coroutine. _Fire
 * scales the power by the stage level and wavePercent and picks a normal or extended run. It then
 * ticks every half second, rescanning the monster list on each tick and hitting every monster it
 * finds with half the scaled power.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveFireRain : ArtifactSkillBase
{
    public int power;
    public int bonusPower;
    public float wavePercent;

    private GameObject _fireRain;

    private float _range;
    private float _rangePow;
    private float _resultPower;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveFireRainText"), Mathf.RoundToInt(range * 10), power + bonusPower * level, wavePercent + 0.001f));
    }

    void Awake()
    {
        BaseAwake();
        _fireRain = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/fireRain") as GameObject);
        _fireRain.SetActive(false);

    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    // Use this for initialization
    void Start()
    {
        BaseStart();

        _range = range;
        _rangePow = _range * _range;
        // Example: power 10, bonusPower 2 and skillLevel 3 give 16.
        _resultPower = power + skillLevel * bonusPower;
        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    private void Fire(Vector2 myPos)
    {
        Vector3 effectPos = myPos;
        effectPos.z = -10f;
        _fireRain.transform.position = effectPos;
        _fireRain.SetActive(true);

        StartCoroutine(_Fire(myPos));
    }

    System.Collections.IEnumerator _Fire(Vector2 myPos)
    {
        List<Character> mons = MonsterManager.Instance.monsterList;
        List<Character> myMons = new List<Character>();

        // Read once per cast, so ticks already under way keep this value; with 16, stage level 5
        // and wavePercent 0.5 it is 40.
        float resultPower = _resultPower * PlayManager.Instance.StageLevel.Value * (wavePercent);

        int continueSecs = 3;
        float intervalHitSecs = 0.5f;
        Timer timer = _fireRain.GetComponent<Timer>();
        GenerateRandom gr = _fireRain.GetComponent<GenerateRandom>();
        bool isEasterEgg = false;
        // When magicAction is set and returns true, the run lasts 5 seconds instead of 3, and the
        // effect's timer frame and spawn count get the larger values.
        if (magicAction != null && magicAction(ref magicAction, myId, Time.unscaledTime))
        {
            isEasterEgg = true;
            continueSecs = (5);
            ShowEastegg(Localization.Get("@EastEggIncreaseContinueTime"), myPos);
            timer.timerFrame = (470);
            gr.maxShowCount = (27);
        }
        else
        {
            timer.timerFrame = (350);
            gr.maxShowCount = (14);
        }

        // A 3 second run gives 3 / 0.5 = 6 ticks; the extended run gives 10.
        int dealCount = Mathf.RoundToInt(continueSecs / intervalHitSecs);

        // The first hit lands 0.8 seconds after the cast: this 0.3 plus the 0.5 wait at the top of
        // each tick.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < dealCount; i++)
        {
            yield return new WaitForSeconds(0.5f);
            // The list reference was read once, but its contents are scanned again on every tick,
            // so monsters entering or leaving the area between ticks are picked up or dropped.
            myMons.Clear();
            int count = mons.Count;
            for (int monIdx = 0; monIdx < count; monIdx++)
            {
                Character curTarget = mons[monIdx];
                if (curTarget == null)
                {
                    continue;
                }
                Vector2 monPos = curTarget.myPos;
                Vector2 dis = monPos - myPos;
                dis.y *= 2;
                if (dis.x * dis.x + dis.y * dis.y < _rangePow)
                {
                    myMons.Add(curTarget);
                }
            }
            for (int monIdx = 0; monIdx < myMons.Count; monIdx++)
            {

                Hp targetHp = myMons[monIdx].hp;
                // Each tick deals half the scaled power, so a normal 6-tick run totals three times
                // it, which is 120 in the example above.
                targetHp.GetTrueDamage(null, resultPower * 0.5f, false);
            }
        }
    }

}
