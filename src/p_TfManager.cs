/// <summary>
/// Queues Transform changes from any thread under per-list locks and applies them in Unity's Update
/// on the main thread. Each Update applies world positions, then local positions, local scales,
/// absolute local angles and finally added angles, skipping null or destroyed transforms and
/// emptying each list. Within one list entries apply in queue order, so for one transform the last
/// set value wins while added angles accumulate.
/// </summary>
public sealed class p_TfManager : EmptySingleton<p_TfManager>
{
    struct TransformAndVector3
    {
        public UnityEngine.Transform tf;
        public UnityEngine.Vector3 vec3;
        public TransformAndVector3(UnityEngine.Transform tf_, UnityEngine.Vector3 val_)
        {
            tf = tf_;
            vec3 = val_;
        }
    }
    /// <summary>
    /// Static, so the lists are shared by every instance and recreated by each Awake, dropping
    /// anything still queued.
    /// </summary>
    static System.Collections.Generic.List<TransformAndVector3> _changeWorldPosList;
    static System.Collections.Generic.List<TransformAndVector3> _localPosList;
    static System.Collections.Generic.List<TransformAndVector3> _localScaleList;
    static System.Collections.Generic.List<TransformAndVector3> _localAngleList;
    static System.Collections.Generic.List<TransformAndVector3> _addAngleList;

    public override void Awake()
    {
        _instance = this;
        _changeWorldPosList = new System.Collections.Generic.List<TransformAndVector3>();
        _localPosList = new System.Collections.Generic.List<TransformAndVector3>();
        _localScaleList = new System.Collections.Generic.List<TransformAndVector3>();
        _localAngleList = new System.Collections.Generic.List<TransformAndVector3>();
        _addAngleList = new System.Collections.Generic.List<TransformAndVector3>();
    }
    public override void Update()
    {
        // Count is read outside the lock as a quick skip; an entry added after the check is
        // applied on the next Update.
        if(_changeWorldPosList.Count>0)
        {
            lock (_changeWorldPosList)
            {
                for (int i = 0; i < _changeWorldPosList.Count; i++)
                    if (_changeWorldPosList[i].tf != null)
                        _changeWorldPosList[i].tf.position = _changeWorldPosList[i].vec3;
                _changeWorldPosList.Clear();
            }
        }

        if (_localPosList.Count > 0)
        {
            lock (_localPosList)
            {
                for (int i = 0; i < _localPosList.Count; i++)
                    if(_localPosList[i].tf!=null)
                        _localPosList[i].tf.localPosition = _localPosList[i].vec3;
                _localPosList.Clear();
            }
        }

        if(_localScaleList.Count>0)
        {
            lock (_localScaleList)
            {
                for (int i = 0; i < _localScaleList.Count; i++)
                    if (_localScaleList[i].tf != null)
                        _localScaleList[i].tf.localScale = _localScaleList[i].vec3;
                _localScaleList.Clear();
            }
        }

        if(_localAngleList.Count>0)
        {
            lock (_localAngleList)
            {
                for (int i = 0; i < _localAngleList.Count; i++)
                    if (_localAngleList[i].tf != null)
                        _localAngleList[i].tf.localEulerAngles = _localAngleList[i].vec3;
                _localAngleList.Clear();
            }
        }

        if(_addAngleList.Count>0)
        {
            lock (_addAngleList)
            {
                for (int i = 0; i < _addAngleList.Count; i++)
                    if (_addAngleList[i].tf != null)
                        _addAngleList[i].tf.localEulerAngles += _addAngleList[i].vec3;
                _addAngleList.Clear();
            }
        }
    }
    public override void FixedUpdate(){ }

    public void Pos(UnityEngine.Transform tf,UnityEngine.Vector3 pos)
    {
        lock (_changeWorldPosList)
        {
            _changeWorldPosList.Add(new TransformAndVector3(tf, pos));
        }
    }
    public void LocalPos(UnityEngine.Transform tf,UnityEngine.Vector3 pos)
    {
        lock (_localPosList)
        {
            _localPosList.Add(new TransformAndVector3(tf, pos));
        }
    }
    public void LocalScale(UnityEngine.Transform tf,UnityEngine.Vector3 pos)
    {
        lock (_localScaleList)
        {
            _localScaleList.Add(new TransformAndVector3(tf, pos));
        }
    }
    public void LocalAngle(UnityEngine.Transform tf,UnityEngine.Vector3 pos)
    {
        lock (_localAngleList)
        {
            _localAngleList.Add(new TransformAndVector3(tf, pos));
        }
    }
    /// <summary>
    /// pos carries an angle offset here, just as it carries a scale in LocalScale.
    /// </summary>
    public void AddAngle(UnityEngine.Transform tf,UnityEngine.Vector3 pos)
    {
        lock (_addAngleList)
        {
            _addAngleList.Add(new TransformAndVector3(tf, pos));
        }
    }


}
