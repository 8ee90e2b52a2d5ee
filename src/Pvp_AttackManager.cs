/*
 * Schedules the phases of registered attacks: FixedUpdate counts down per-attack frame counters on
 * the main thread, and a background thread runs the Attack calls those counters trigger. Each
 * AtkSchedulerItem holds three counters (self, target, target effect). When one reaches zero,
 * FixedUpdate queues an AtkInform carrying that slot index and copies the batch into
 * _needProccessList. The worker drains that list into a local stack, handles one entry per loop in
 * ProccessASI, and arms the next counter from there. Locks on _ingObjs guard items and counters,
 * and the lock on _needProccessList guards the handoff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public sealed class Pvp_AttackManager : EmptySingleton<Pvp_AttackManager>
{
    const int MAX_POP_COUNT = 15;
    /// <summary>
    /// Pairs an item with a phase index from 0 to 2, which is both the restFrames slot that fired
    /// and the case that ProccessASI runs.
    /// </summary>
    struct AtkInform
    {
        public AtkSchedulerItem asi;
        public int type;

        public AtkInform(AtkSchedulerItem asi_, int type_)
        {
            asi = asi_;
            type = type_;
        }
    }
    class AtkSchedulerItem
    {
        public Attack attack;

        // self, target, targetEff
        public int[] restFrames;
        /// <summary>
        /// Set by the worker when FirstPlayAttack fails, so that the next FixedUpdate requeues
        /// phase 0 at once instead of counting down.
        /// </summary>
        public bool isNeedDirectCheck;

        public AtkSchedulerItem(Attack atk, int atkRestFrame_)
        {
            attack = atk;
            restFrames = new int[3];
            // The target and effect slots start far out of reach, so only phase 0 fires until
            // ProccessASI arms them.
            restFrames[1] = 999999999;
            restFrames[2] = 999999999;
            SetAtkFrame(atkRestFrame_);
            isNeedDirectCheck = false;
        }

        /// <summary>
        /// Shifts only the self countdown. ModAttack passes curFrame - preFrame, so going from 30
        /// to 20 adds -10 and phase 0 fires ten ticks sooner.
        /// </summary>
        public void ModAtkFrame(int addFrame)
        {
            restFrames[0] += addFrame;
        }

        public void SetAtkFrame(int atkRestFrame_)
        {
            restFrames[0] = atkRestFrame_;
        }
    }

    List<AtkSchedulerItem> _ingObjs;

    /// <summary>
    /// Main-thread scratch list, so the handoff lock is held only for a copy.
    /// </summary>
    List<AtkInform> _tempList;
    List<AtkInform> _needProccessList;

    Thread _atkThread;
    bool _isEnd;

    public override void OnDestroy()
    {
        base.OnDestroy();
        _isEnd = true;
    }

    public override void Awake()
    {
        _instance = this;
        _ingObjs = new List<AtkSchedulerItem>();
        _tempList = new List<AtkInform>();
        _needProccessList = new List<AtkInform>();

        ReStartThread();
    }

    void ReStartThread()
    {
        _atkThread = new Thread(() =>
        {
            SubThread();
        });
        _atkThread.Start();
        Debug.Log("ReStart Pvp AtkThread");
    }

    void SubThread()
    {
        AtkInform popAi = new AtkInform();

        Stack<AtkInform> pendingAi = new Stack<AtkInform>();
        while (!_isEnd)
        {
            bool callSleep = false;
            // An empty stack means the loop sleeps and refills; that iteration processes nothing,
            // and the next one pops. Popping reverses each batch, so the last entry queued is
            // handled first.
            if(pendingAi.Count <= 0)
            {
                callSleep = true;
            }
            else
            {
                popAi = pendingAi.Pop();
            }

            if (callSleep)
            {
                Thread.Sleep(4);
                lock (_needProccessList)
                {
                    int needProCount = _needProccessList.Count;
                    for (int i = 0; i < needProCount; i++)
                    {
                        pendingAi.Push(_needProccessList[i]);
                    }
                    // Clearing under the same lock keeps an entry from being handed over twice.
                    _needProccessList.Clear();
                }
            }
            else if(popAi.asi != null)
                ProccessASI(popAi);
        }
        Debug.Log("Del Atk Thread");
    }

    /// <summary>
    /// Exceptions are logged and swallowed, so one failing Attack does not end the worker loop.
    /// </summary>
    void ProccessASI(AtkInform ai)
    {
        try
        {
            switch (ai.type)
            {
                case 0:
                    // On success, slot 1 is armed with AtkTimingFrame. On failure,
                    // isNeedDirectCheck retries phase 0 on the next tick. ProccessCompulsion runs
                    // either way.
                    bool isSucceed = ai.asi.attack.FirstPlayAttack();
                    if (isSucceed == false)
                    {
                        // 사운드나 소이펙트 실패시 다시 확인하기 위해서
                        lock (_ingObjs) { ai.asi.isNeedDirectCheck = true; }
                    }
                    else
                    {
                        // 사운드나 소이펙트 성공시엔 다시 확인하지 않고 공격만 기다린다.
                        lock (_ingObjs) { ai.asi.restFrames[1] = ai.asi.attack.AtkTimingFrame; }
                    }
                    ai.asi.attack.ProccessCompulsion();
                    break;
                case 1:
                    if (ai.asi.attack.GiveDamage()) //true면 끝난거임.
                    {
                        // The effect delay is the time left after the hit. For example,
                        // AtkTotalTime 40 and AtkTimingFrame 15 arm slot 2 with 25 frames.
                        int firstTargetEffRestFrame = ai.asi.attack.AtkTotalTime - ai.asi.attack.AtkTimingFrame;
                        lock (_ingObjs) { ai.asi.restFrames[2] = firstTargetEffRestFrame; }
                    }
                    break;
                case 2:
                    ai.asi.attack.PlaySomethingAfterAtk();
                    break;
                default:
                    break;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error = " + e);
        }
    }

    public override void Update()
	{
        return;
    }

    public override void FixedUpdate()
    {
        if (!_atkThread.IsAlive)
            ReStartThread();

        _tempList.Clear();

        lock (_ingObjs)
        {
            for(int i = 0; i < _ingObjs.Count; i++)
            {
                AtkSchedulerItem asi = _ingObjs[i];
                if (asi.isNeedDirectCheck)
                {
                    _tempList.Add(new AtkInform(asi, 0));
                    asi.isNeedDirectCheck = false;
                    // A retried item skips this tick's countdown, and its self counter restarts at
                    // UseAtkFrame.
                    asi.SetAtkFrame(asi.attack.UseAtkFrame.Value);
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        asi.restFrames[j]--;
                        if (asi.restFrames[j] <= 0)
                        {
                            _tempList.Add(new AtkInform(asi, j));
                            // Adding the period keeps any overshoot: with a period of 30, a
                            // counter at -3 after a ModAtkFrame jump becomes 27. Each armed slot
                            // then repeats every UseAtkFrame ticks.
                            asi.restFrames[j] += asi.attack.UseAtkFrame.Value;
                        }
                    }
                }
            }
        }

        lock (_needProccessList)
        {
            for (int i = 0; i < _tempList.Count; i++)
            {
                _needProccessList.Add(_tempList[i]);
            }
        }
    }

    public void ModAttack(int preFrame, int curFrame, Attack attack)
    {
        int addFrame = curFrame - preFrame;
        lock (_ingObjs)
        {
            for (int i = 0; i < _ingObjs.Count; i++)
            {
                if (_ingObjs[i].attack == attack)
                {
                    _ingObjs[i].ModAtkFrame(addFrame);
                    return;
                }
            }
        }
    }
    

    /// <summary>
    /// Adding the same attack twice creates two items, but ModAttack and DelAttack act only on the
    /// first.
    /// </summary>
    public void AddAttack(Attack attack)
    {
        lock (_ingObjs)
        {
            _ingObjs.Add(new AtkSchedulerItem(attack, attack.UseAtkFrame.Value));
        }
    }

    /// <summary>
    /// Removes the first matching item and every queued entry for it in _needProccessList. Entries
    /// already moved into the worker's stack are not reached here.
    /// </summary>
    public void DelAttack(Attack attack)
    {
        lock (_ingObjs)
        {
            for (int i = 0; i < _ingObjs.Count; i++)
            {
                if (_ingObjs[i].attack == attack)
                {
                    _ingObjs.RemoveAt(i);
                    break;
                }
            }
        }

        lock (_needProccessList)
        {
            for (int i = 0; i < _needProccessList.Count; i++)
            {
                if (_needProccessList[i].asi.attack == attack)
                {
                    // i-- revisits the index that the next entry shifted into.
                    _needProccessList.RemoveAt(i--);
                }
            }
        }
    }
}
