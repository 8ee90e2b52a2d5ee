/*
 * Counts the character's kills and, every _needKillCount kills, summons a random character of the
 * configured class. The kill hook is registered only on the play scene and outside PvP. It resets
 * the count and asks the play manager to run the summon on the main thread. There, a coroutine
 * plays a sound and flashes a text over the character for 2.5 seconds. Halfway through, it rolls a
 * weighted grade and draws an id of that grade and class. The floating text is loaded once in
 * Start and reused for every summon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummonRandomClassWhenKill : D0_SkillBase
{
    private MySecurityInt _killCount;
    private MySecurityInt _needKillCount;
    private MySecurityInt _classType;
    private MyRan myRan;

    private MyDynamicStringSprite _dss;
    void Start()
    {
        myRan = RandomManager.GetRan();
        InitStart();

        if (!TaldaNix.TaldaNixManager.IsScene("Play"))
            return;

        _dss = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/normalMyStringSprite", null, Vector3.zero, Vector3.one).GetComponent<MyDynamicStringSprite>();
        _dss.Text = "Shout Out!";
        _dss.TextColor = Color.green;
        _dss.gameObject.SetActive(false);

        // Created only when not already set, so an existing count is kept.
        if (_killCount == null)
            _killCount = new MySecurityInt(0);

        if (!_isPvp)
            _charac.additionalKill += Die;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
            _charac.additionalKill -= Die;
        base.Destroyed(comp, isImmediate);
    }

    public void Set(int skillId, MySecurityInt needKillCount, MySecurityInt classType)
    {
        BaseSet(skillId, null, 5);

        _needKillCount = needKillCount;
        _classType = classType;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_SummonRandomClassWhenKill"), new object[] { needKillCount.Value, GameManager.Instance.GetCharacName(classType.Value) }, new Srlz_SkillInform.ParamType[2], 0);
    }

    public void Die(int characId)
    {
        // Reaching the threshold resets the count first, so each summon needs a full set of kills.
        // The summon is handed to CallToMainThread rather than started here.
        _killCount.Value++;

        if (_killCount.Value >= _needKillCount.Value)
        {
            _killCount.Value = 0;
            EmptySingleton<p_PlayManager>.Instance.CallToMainThread(LetsSummon);
        }
    }

    private void LetsSummon()
    {
        StartCoroutine(_Summon());
    }

    private IEnumerator _Summon()
    {
        EmptySingleton<p_InSoundManager>.Instance.PlaySE(PlayManager.Instance.scoreSE, _charac.run.MyLocation);
        // With val in 0-999, grades 3, 4, 5 and 6 get 30, 50, 15 and 5 percent of the rolls.
        int val = myRan.Ran(0, 1000);
        int grade;
        if (val < 300)
            grade = 3;
        else if (val < 800)
            grade = 4;
        else if (val < 950)
            grade = 5;
        else 
            grade = 6;

        // The text is shared across summons, so its parent, offset, scale and tilt are set again
        // each time.
        _dss.transform.parent = _charac.tf;
        _dss.transform.localPosition = new Vector3(2f, 10f, 0f);
        _dss.transform.localScale = new Vector3(1f, 1f, 1f);
        _dss.transform.localEulerAngles = new Vector3(0f, 0f, -20f);
        _dss.gameObject.SetActive(true);

        for (int j = 0; j < 50; j++)
        {
            yield return new WaitForSeconds(0.05f);
            // The colour changes every two steps, that is every 0.1 seconds.
            switch (j & 2)
            {
                case 0:
                    _dss.TextColor = Color.blue;
                    break;
                case 1:
                    _dss.TextColor = Color.red;
                    break;
                default:
                    _dss.TextColor = Color.green;
                    break;
            }

            if (j == 25)
            {
                int min = 0;
                int max = 0;
                GameManager.Instance.GetCharacGradeNumberMinMax(grade, out min, out max);
                while (true)
                {
                    // Ids are drawn from min to max inclusive until one has inform data of the
                    // configured class.
                    int id = myRan.Ran(min, max + 1);
                    CharacterInform ci = PlayManager.Instance.characterInform[id];

                    if (ci != null && ci.classType.Value == _classType.Value)
                    {
                        // The summon uses id + 100 and is placed at a movable position found from
                        // the character's location.
                        PlayManager.Instance.PopCharacter(null, id + 100, PlayManager.Instance.GetCanMovePosition(_charac.run.MyLocation, _charac.myPos, Vector2.up * 1000, true), false);
                        break;
                    }
                }
            }
        }
        _dss.gameObject.SetActive(false);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
