/// <summary>
/// Relays work from other threads to the main thread: callers queue sorting-order changes,
/// arbitrary callbacks, character pops and a fixed set of game actions under per-list locks. Update
/// applies sorting orders and then runs callbacks; FixedUpdate pops characters and then runs
/// actions through PlayManager. Each queue is handled in the order entries were added and emptied
/// afterwards.
/// </summary>
public sealed class p_PlayManager : EmptySingleton<p_PlayManager>
{
    public delegate void CallMainThread();
    public enum ActionType
    {
        UpdateBuffs,ShowStatus,ShutDownStatus,GameOver,GameClear,
        none
    }
    public struct popCharacInform
    {
        public string informStr;
        public int idx;
        public UnityEngine.Vector3 fixPos;
        public bool isDirect;
        public popCharacInform(string informStr_,int idx_,UnityEngine.Vector3 fixPos_,bool isDirect_)
        {
            informStr = informStr_;
            idx = idx_;
            fixPos = fixPos_;
            isDirect = isDirect_;
        }
    }

    public struct UpdateSOInform
    {
        public UnityEngine.Renderer ren;
        public int val;
        public bool isReset;
        public UpdateSOInform(UnityEngine.Renderer ren_,int val_,bool isReset_)
        {
            ren = ren_;
            val = val_;
            isReset = isReset_;
        }
    }


    /// <summary>
    /// Static, unlike the other queues, so it is shared by every instance and replaced by each
    /// Awake, dropping callbacks still queued.
    /// </summary>
    static System.Collections.Generic.List<CallMainThread> _callMainThreadList;
    System.Collections.Generic.List<popCharacInform> _popCharacList;
    System.Collections.Generic.List<ActionType> _actionList;
    System.Collections.Generic.List<UpdateSOInform> _sortingOrderList;



    public override void Awake()
    {
        _instance = this;
        _callMainThreadList = new System.Collections.Generic.List<CallMainThread>();
        _popCharacList = new System.Collections.Generic.List<popCharacInform>();
        _actionList = new System.Collections.Generic.List<ActionType>();
        _sortingOrderList = new System.Collections.Generic.List<UpdateSOInform>();
    }
    public override void Update()
    {
        if(_sortingOrderList.Count>0)
        {
            lock (_sortingOrderList)
            {
                for (int i = 0; i < _sortingOrderList.Count; i++)
                {
                    UpdateSOInform mySIInfo = _sortingOrderList[i];
                    if (mySIInfo.ren == null)
                        continue;
                    // isReset sets an absolute order; otherwise val is added, so order 5 with val
                    // 2 becomes 7.
                    if(mySIInfo.isReset)
                        mySIInfo.ren.sortingOrder = mySIInfo.val;
                    else
                        mySIInfo.ren.sortingOrder += mySIInfo.val;
                }
                _sortingOrderList.Clear();
            }
        }
        if (_callMainThreadList != null)
        {
            // Callbacks run while the lock is held; one that queues another from this thread
            // re-enters the lock, and because the loop rereads Count, the new callback runs in
            // this same pass before Clear.
            lock (_callMainThreadList)
            {
                for (int i = 0; i < _callMainThreadList.Count; i++)
                    _callMainThreadList[i]();
                _callMainThreadList.Clear();
            }
        }
    }
    public override void FixedUpdate()
    {
        // Character pops and actions run in FixedUpdate, so they follow the fixed-step rate rather
        // than the frame rate.
        if(_popCharacList.Count>0)
        {
            lock(_popCharacList)
            {
                for (int i=0;i<_popCharacList.Count;i++)
                {
                    popCharacInform pcInform = _popCharacList[i];
                    PlayManager.Instance.PopCharacter(pcInform.informStr,pcInform.idx,pcInform.fixPos,pcInform.isDirect);
                }
                _popCharacList.Clear();
            }
        }

        if(_actionList.Count>0)
        {
            lock(_actionList)
            {
                for (int i = 0; i < _actionList.Count; i++)
                    switch (_actionList[i])
                    {
                        case ActionType.UpdateBuffs:
                            PlayManager.Instance.statusUI.UpdateBuffs(true);
                            break;
                        case ActionType.ShowStatus:
                            PlayManager.Instance.ShowStatus();
                            break;
                        case ActionType.ShutDownStatus:
                            PlayManager.Instance.ShutDownStatus();
                            break;
                        // Clear and loss both go through GameOver, with true for a clear and false
                        // for a loss.
                        case ActionType.GameClear:
                            PlayManager.Instance.GameOver(true);
                            break;
                        case ActionType.GameOver:
                            PlayManager.Instance.GameOver(false);
                            break;
                        default:
                            break;
                    }
                _actionList.Clear();
            }
        }
    }

    public void InvokeAction(ActionType actionType)
    {
        lock (_actionList)
        {
            _actionList.Add(actionType);
        }
    }
    /// <summary>
    /// isDirect defaults to false; the values reach PlayManager.PopCharacter unchanged on the next
    /// FixedUpdate.
    /// </summary>
    public void PopCharacter(string informStr_,int idx_,UnityEngine.Vector3 fixPos_ ,bool isDirect_ = false)
    {
        lock(_popCharacList)
        {
            _popCharacList.Add(new popCharacInform(informStr_, idx_, fixPos_, isDirect_));
        }
    }
    /// <summary>
    /// Needs Awake to have run first, since locking a null list throws.
    /// </summary>
    public void CallToMainThread(CallMainThread callback)
    {
        lock (_callMainThreadList)
        {
            _callMainThreadList.Add(callback);
        }
    }
    public void UpdateSortingOrder(UnityEngine.Renderer ren,int val,bool isReset)
    {
        lock(_sortingOrderList)
        {
            _sortingOrderList.Add(new UpdateSOInform(ren, val,isReset));
        }
    }
}
