/// <summary>
/// Lets callers on any thread request sound effects and background music by queuing them under a
/// lock, then plays the queues from Unity's Update on the main thread through PlayManager. Each
/// Update drains both queues in request order and empties them.
/// </summary>
public sealed class p_InSoundManager : EmptySingleton<p_InSoundManager>
{
    struct parl_PlaySound
    {
        public UnityEngine.AudioClip ac;
        public Location location;
        public parl_PlaySound(UnityEngine.AudioClip audioClip,Location location_)
        {
            this.ac = audioClip;
            this.location = location_;
        }
    }
    System.Collections.Generic.List<parl_PlaySound> _playSoundList;
    System.Collections.Generic.List<int> _playBGMList;
    int _soundingCount;

    public override void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    public override void Awake()
    {
        _instance = this;
        _playSoundList = new System.Collections.Generic.List<parl_PlaySound>();
        _playBGMList = new System.Collections.Generic.List<int>();
    }
    public override void Update()
    {
        // The count is read before taking the lock as a cheap skip; a request added just after the
        // check waits for the next Update.
        if (_playSoundList.Count>0)
        {
            lock(_playSoundList)
            {
                for (int i = 0; i < _playSoundList.Count; i++)
                {
                    parl_PlaySound pl = _playSoundList[i];
                    // Playback happens while the lock is held, so PlaySE from another thread
                    // blocks until this pass ends.
                    PlayManager.Instance.PlayBaseSE(pl.ac, pl.location);
                }
                _playSoundList.Clear();
            }
        }

        if (_playBGMList.Count>0)
        {
            lock (_playBGMList)
            {
                for (int i = 0; i < _playBGMList.Count; i++)
                {
                    int bgmId = _playBGMList[i];
                    // Only id 0 is recognised; any other id is dropped when the list is cleared.
                    switch (bgmId)
                    {
                        case 0:
                            PlayManager.Instance.PlayBGM();
                            break;
                    }
                }
                _playBGMList.Clear();
            }
        }
    }
    public override void FixedUpdate(){}

    /// <summary>
    /// Can be called from any thread; the clip is only played on the next Update.
    /// </summary>
    public void PlaySE(UnityEngine.AudioClip ac,Location location)
    {
        lock (_playSoundList)
        {
            _playSoundList.Add(new parl_PlaySound(ac, location));
        }
    }

    public void PlayBGM(int bgmId)
    {
        lock(_playBGMList)
        {
            _playBGMList.Add(bgmId);
        }
    }

}
