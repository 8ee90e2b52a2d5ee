/*
 * Every _changeTargetIntervalTime seconds, clears the enemy detector's current target so the
 * character has to pick a new one. This is skipped while its attack is under compulsion targeting.
 * Start launches an endless coroutine that ends only when Unity stops it, so Set must supply the
 * interval before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class ChangeTarget : D0_SkillBase
{
    #region Member Variable
    private EnemyDetector _enemyDetector;
    private float _changeTargetIntervalTime;
    #endregion
    #region Start
    void Start()
    {
        InitStart();
        _enemyDetector = GetComponent<EnemyDetector>();
        StartCoroutine(_Play());
    }

    IEnumerator _Play()
    {
        while (true)
        {
            // The interval is read on every pass, so a later Set changes the next wait.
            yield return new WaitForSeconds(_changeTargetIntervalTime);
            if (_enemyDetector != null && !_charac.attack.IsCompulsionTargeting)  _enemyDetector.Target = null;
        }
    }
    #endregion
    #region Public Methods

    public void Set(int skillId, float changeTargetIntervalTime)
    {
        BaseSet(skillId, null, 5);
        _changeTargetIntervalTime = changeTargetIntervalTime;
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_ChangeTarget"), new object[] { changeTargetIntervalTime }, new Srlz_SkillInform.ParamType[1]);
    }

    public override void UpdateSkillInformValue()
    { }
    #endregion
}
