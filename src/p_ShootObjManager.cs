/// <summary>
/// Moves every registered ShootObj once per fixed step on a background thread, or on a PlayManager
/// coroutine when DefineManager.IsUseMultiThread is false. FixedUpdate replaces the pending list
/// with a copy of the active list; the worker moves pending entries onto the shared stack and calls
/// Move on each, dropping an object from the active list once Move returns false. _isEnd, set in
/// OnDestroy, stops the worker, and FixedUpdate restarts a thread that has died.
/// </summary>
public sealed class p_ShootObjManager : EmptySingleton<p_ShootObjManager>
{

    bool _isEnd;
    System.Collections.Generic.List<ShootObj> _ingObjs;
    System.Collections.Generic.List<ShootObj> _tempList;
    System.Collections.Generic.List<ShootObj> _needProccessList;
    /// <summary>
    /// A field rather than a local, so a restarted thread continues with whatever the previous
    /// worker left on it.
    /// </summary>
    System.Collections.Generic.Stack<ShootObj> _myStack;
    System.Threading.Thread _shootThread;

    public override void OnDestroy()
    {
        base.OnDestroy();
        _isEnd = true;
    }

    public override void Awake()
    {
        _instance = this;
        _ingObjs = new System.Collections.Generic.List<ShootObj>();
        _tempList = new System.Collections.Generic.List<ShootObj>();
        _needProccessList = new System.Collections.Generic.List<ShootObj>();
        _myStack = new System.Collections.Generic.Stack<ShootObj>();
        ReStartThread();
    }

    void ReStartThread()
    {
        if (DefineManager.IsUseMultiThread)
        {
            _shootThread = new System.Threading.Thread(() =>
            {
                SubShootThread();
            });
            _shootThread.Start();
        }
        else
            PlayManager.Instance.StartCoroutine(_MainThread());
        UnityEngine.Debug.Log("ReStart ShootThread");
    }

    System.Collections.IEnumerator _MainThread()
    {

        ShootObj shootObj = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (_myStack.Count <= 0)
                isNeedSleep = true;
            else
                shootObj = _myStack.Pop();
            if (isNeedSleep)
            {
                yield return new UnityEngine.WaitForFixedUpdate();
                lock (_needProccessList)
                {
                    int i = 0;
                    while (i < _needProccessList.Count)
                    {
                        _myStack.Push(_needProccessList[i]);
                        i++;
                    }
                    _needProccessList.Clear();
                }
            }
            else if (shootObj != null)
                ProccessShoot(shootObj);
        }
        yield break;
    }

    void SubShootThread()
    {
        ShootObj shootObj = null;
        while (!_isEnd)
        {
            bool isNeedSleep = false;
            if (_myStack.Count <= 0)
                isNeedSleep = true;
            else
                shootObj = _myStack.Pop();
            if (isNeedSleep)
            {
                // Idles 3 ms between polls when the stack is empty.
                System.Threading.Thread.Sleep(3);
                lock (_needProccessList)
                {
                    for (int i = 0; i < _needProccessList.Count; i++)
                    {
                        ShootObj tempObj = _needProccessList[i];
                        _myStack.Push(tempObj);
                    }
                    _needProccessList.Clear();
                }
            }
            else if (shootObj != null)
                ProccessShoot(shootObj);
        }
        UnityEngine.Debug.Log("Del Shoot Thread");
    }

    void ProccessShoot(ShootObj shootObj)
    {
        // When Move returns false the object leaves the active list, so the next FixedUpdate
        // snapshot omits it.
        bool b = shootObj.Move();
        if(!b)
        {
            lock(_ingObjs)
            {
                _ingObjs.Remove(shootObj);
            }
        }
    }

    public override void Update(){}
    public override void FixedUpdate()
    {
        if (DefineManager.IsUseMultiThread)
        {
            if (!_shootThread.IsAlive)
                ReStartThread();
        }

        // Read without the lock as a quick skip; when the active list is empty the pending list is
        // left as it was.
        if (_ingObjs.Count > 0)
        {
            _tempList.Clear();
            lock (_ingObjs)
            {
                for (int i = 0; i < _ingObjs.Count; i++)
                    _tempList.Add(_ingObjs[i]);
            }
            lock (_needProccessList)
            {
                // Cleared first, so entries the worker has not taken yet are replaced rather than
                // queued twice.
                _needProccessList.Clear();
                for (int i = 0; i < _tempList.Count; i++)
                    _needProccessList.Add(_tempList[i]);
            }
        }
    }

    /// <summary>
    /// No duplicate check, so an object added twice moves twice per step, and one Remove drops only
    /// its first copy.
    /// </summary>
    public void AddAttack(ShootObj shootObj)
    {
        lock (_ingObjs)
        {
            _ingObjs.Add(shootObj);
        }
    }

}
