/// <summary>
/// Drives every registered Run and MonsterRun once per fixed step, either on two background threads
/// or, when DefineManager.IsUseMultiThread is false, on two coroutines hosted by PlayManager. Each
/// FixedUpdate copies the active lists into pending lists; each worker idles when it has nothing,
/// moves pending entries onto its own stack and ticks them one at a time. _isEnd, set in OnDestroy,
/// stops every worker, and FixedUpdate restarts a background thread that is no longer alive.
/// </summary>
public sealed class p_RunManager : EmptySingleton<p_RunManager>
{
    /// <summary>
    /// Read by the worker loops without a lock; once set, each worker finishes its current item and
    /// exits.
    /// </summary>
    bool _isEnd;
    /// <summary>
    /// _ingObjs holds what is registered, _tempList is the main thread's scratch copy and
    /// _needProccessList is the hand-off to the worker; the mon fields mirror these for MonsterRun.
    /// </summary>
    System.Collections.Generic.List<Run> _ingObjs;
    System.Collections.Generic.List<Run> _tempList;
    System.Collections.Generic.List<Run> _needProccessList;
    System.Collections.Generic.List<MonsterRun> _moningObjs;
    System.Collections.Generic.List<MonsterRun> _montempList;
    System.Collections.Generic.List<MonsterRun> _monneedProccessList;
    System.Threading.Thread _runThread;
    System.Threading.Thread _monRunThread;

    public override void OnDestroy()
    {
        base.OnDestroy();
        _isEnd = true;
    }

    public override void Awake()
    {
        _instance = this;
        _isEnd = false;
        _ingObjs = new System.Collections.Generic.List<Run>();
        _tempList = new System.Collections.Generic.List<Run>();
        _needProccessList = new System.Collections.Generic.List<Run>();
        _moningObjs = new System.Collections.Generic.List<MonsterRun>();
        _montempList = new System.Collections.Generic.List<MonsterRun>();
        _monneedProccessList = new System.Collections.Generic.List<MonsterRun>();

        ReStartThread();
        ReStartMonThread();
    }

    System.Collections.IEnumerator _MainThread()
    {

        System.Collections.Generic.Stack<Run> myStack = new System.Collections.Generic.Stack<Run>();
        Run run = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (myStack.Count <= 0)
                isNeedSleep = true;
            else
                run = myStack.Pop();
            if (isNeedSleep)
            {
                // Resumes after the fixed step's FixedUpdate calls, so the snapshot this manager's
                // FixedUpdate just queued is ready to drain.
                yield return new UnityEngine.WaitForFixedUpdate();
                lock (_needProccessList)
                {
                    int i = 0;
                    while(i<_needProccessList.Count)
                    {
                        myStack.Push(_needProccessList[i]);
                        i++;
                    }
                    _needProccessList.Clear();
                }
            }
            else if (run != null)
                run.Proccess1Tick();
        }
        yield break;
    }

    System.Collections.IEnumerator _MainMonThread()
    {
        System.Collections.Generic.Stack<MonsterRun> myMonStack = new System.Collections.Generic.Stack<MonsterRun>();
        MonsterRun monRun = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (myMonStack.Count <= 0)
                isNeedSleep = true;
            else
                monRun = myMonStack.Pop();
            if (isNeedSleep)
            {
                yield return new UnityEngine.WaitForFixedUpdate();
                lock (_monneedProccessList)
                {
                    int i = 0;
                    while(i<_monneedProccessList.Count)
                    {
                        myMonStack.Push(_monneedProccessList[i]);
                        i++;
                    }
                    _monneedProccessList.Clear();
                }
            }
            else if(monRun!=null)
                monRun.ProccessFrame();
        }
        yield break;
    }

    void ReStartThread()
    {
        // A new Thread replaces the old reference; without multithreading the coroutine starts
        // only if PlayManager.Instance exists, and otherwise nothing drains the queue.
        if (DefineManager.IsUseMultiThread)
        {
            _runThread = new System.Threading.Thread(() =>
            {
                SubThread();
            });
            _runThread.Start();
        }
        else if (PlayManager.Instance != null)
            PlayManager.Instance.StartCoroutine(_MainThread());
        UnityEngine.Debug.Log("ReStart RunThread");
    }
    void ReStartMonThread()
    {
        if (DefineManager.IsUseMultiThread)
        {
            _monRunThread = new System.Threading.Thread(() =>
            {
                SubMonThread();
            });
            _monRunThread.Start();
        }
        else if (PlayManager.Instance != null)
            PlayManager.Instance.StartCoroutine(_MainMonThread());
        UnityEngine.Debug.Log("ReStart MonRunThread");
    }

    void SubThread()
    {
        // The stack is local, so a restarted thread begins empty and items a dead thread still
        // held are not carried over.
        System.Collections.Generic.Stack<Run> myStack = new System.Collections.Generic.Stack<Run>();
        Run run = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (myStack.Count <= 0)
                isNeedSleep = true;
            else
                run = myStack.Pop();
            if (isNeedSleep)
            {
                // Idles 5 ms between polls, so new work can wait about that long after FixedUpdate
                // queues it.
                System.Threading.Thread.Sleep(5);
                lock (_needProccessList)
                {
                    for (int i = 0; i < _needProccessList.Count; i++)
                        myStack.Push(_needProccessList[i]);
                    _needProccessList.Clear();
                }
            }
            else if (run != null)
                run.Proccess1Tick();
        }
        UnityEngine.Debug.Log("Del Thread = run");
    }

    void SubMonThread()
    {
        System.Collections.Generic.Stack<MonsterRun> myMonStack = new System.Collections.Generic.Stack<MonsterRun>();
        MonsterRun monRun = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (myMonStack.Count <= 0)
                isNeedSleep = true;
            else
                monRun = myMonStack.Pop();
            if (isNeedSleep)
            {
                System.Threading.Thread.Sleep(5);
                lock (_monneedProccessList)
                {
                    for (int i = 0; i < _monneedProccessList.Count; i++)
                        myMonStack.Push(_monneedProccessList[i]);
                    _monneedProccessList.Clear();
                }
            }
            else if (monRun != null)
                monRun.ProccessFrame();
        }
        UnityEngine.Debug.Log("Del Thread = monRun");
    }

    public override void Update()
    {
    }
    public override void FixedUpdate()
    {
        if (DefineManager.IsUseMultiThread)
        {
            // Only threads are checked; a stopped coroutine is not restarted here.
            if (!_runThread.IsAlive)
                ReStartThread();
            if (!_monRunThread.IsAlive)
                ReStartMonThread();
        }

        // The active list is copied first so the two locks are never held at the same time.
        _tempList.Clear();
        lock (_ingObjs)
        {
            for (int i = 0; i < _ingObjs.Count; i++)
                _tempList.Add(_ingObjs[i]);
        }
        // The pending list is not cleared first, so entries the worker has not drained yet stay
        // alongside the new copy of the same objects.
        lock (_needProccessList)
        {
            for (int i = 0; i < _tempList.Count; i++)
                _needProccessList.Add(_tempList[i]);
        }

        _montempList.Clear();
        lock (_moningObjs)
        {
            for (int i = 0; i < _moningObjs.Count; i++)
                _montempList.Add(_moningObjs[i]);
        }
        lock (_monneedProccessList)
        {
            for (int i = 0; i < _montempList.Count; i++)
                _monneedProccessList.Add(_montempList[i]);
        }
    }
    public void AddRun(Run run)
    {
        lock (_ingObjs)
        {
            // A Run registered twice is still held once, so it is ticked once per step.
            if (!_ingObjs.Contains(run))
                _ingObjs.Add(run);
        }
    }

    public void DelRun(Run run)
    {
        lock (_ingObjs)
        {
            // Removing from both lists stops future ticks, but an item already on a worker's stack
            // can still get one more tick.
            _ingObjs.Remove(run);
        }
        lock (_needProccessList)
        {
            for (int i = 0; i < _needProccessList.Count; i++)
                if (_needProccessList[i] == run)
                    _needProccessList.RemoveAt(i--);
        }
    }

    /// <summary>
    /// No duplicate check here, and DelMonRun only touches the active list, so an entry already
    /// pending is still ticked in that batch.
    /// </summary>
    public void AddMonRun(MonsterRun run)
    {
        lock (_moningObjs)
        {
            _moningObjs.Add(run);
        }
    }

    public void DelMonRun(MonsterRun run)
    {
        lock (_moningObjs)
        {
            _moningObjs.Remove(run);
        }
    }


}
