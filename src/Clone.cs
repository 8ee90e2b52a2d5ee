/*
 * Gives a clone character a limited life counted in fixed ticks. Start hangs an HP gauge above the
 * character that drains as time runs out and, unless told not to, applies the clone status tint.
 * MyFixedUpdate counts ticks and calls DestroyClone once the count reaches _timerFrame.
 * DestroyClone resets the tint, removes the gauge, fires dieAction, sells the character and
 * removes this component. AddTimer extends the remaining life by rolling the count back.
 */
using UnityEngine;

/// <summary>
/// 분신술 분신. 다른 스크립트와 달리 이 스크립트는 Character에 붙어 있다
/// </summary>
public sealed class Clone : FixedUpdateBase
{
    private int _timerFrame;
	private int _count;
    private GameObject hpGageObj;
    private HpGageSprite hpGage;

    private Character _charac;
    private bool _isNoChangeColor;
    private bool _isChangedColor;

    public System.Action dieAction;

    #region Awake, Start, OnEnable, OnDisable, OnDestroy
    void Awake()
	{
        _charac = GetComponent<Character>();
        // The Clone type is added here and removed again in OnDestroy.
        _charac.AddCharacType(Character.CharacType.Clone);
	}

	void Start()
	{
        hpGageObj = Instantiate(Resources.Load("Play/UI/Prefabs/hpGage")) as GameObject;
        hpGageObj.transform.parent = transform;
        // The gauge sits at 1.1 times the character's height, just above its head.
        hpGageObj.transform.localPosition = new Vector3(0f, _charac.height * 1.1f, 0f);
        hpGageObj.GetComponent<MeshRenderer>().sortingOrder = 1500;
        hpGage = hpGageObj.GetComponent<HpGageSprite>();
        if (!_isNoChangeColor)
        {
            _charac.UpdateStatus(true, Character.StatusType.clone);
            _isChangedColor = true;
        }
	}

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    void OnDestroy()
	{
        DelOnlyPlaySceneFixedUpdate();
        if (_charac != null)
        {
            _charac.DelCharacType(Character.CharacType.Clone);
        }
	}
	#endregion
    #region Public Methods
    public override void MyFixedUpdate()
    {
		++_count;
        // The gauge shows the fraction of life left. With _timerFrame 300 and a count of 75, that
        // is 0.75.
        if(hpGage != null) hpGage.UpdateGage(1f - (float)_count / _timerFrame);
		if(_count >= _timerFrame)
		{
            DestroyClone();
		}
	}

    void DestroyClone()
    {
        // The color is reset only if Start actually changed it.
        if (_isChangedColor)
        {
            _isChangedColor = false;
            _charac.myAnimation.ResetColor();
        }
        DestroyImmediate(hpGageObj);
        if (dieAction != null) dieAction();
        // dieAction runs before the character is sold, so its handlers still see the character in
        // place.
        _charac.Sell(true);
        Destroy(this);
    }

	public void Set(int timerFrame, bool isNoChangeColor = false)
	{
        _timerFrame = timerFrame;
        _isNoChangeColor = isNoChangeColor;
	}

    public void AddTimer(int timerFrame)
    {
        // Rolls the elapsed count back. For example, 250 minus 100 gives 150. The clamp at 0 means
        // the time left can never exceed one full _timerFrame.
        _count -= timerFrame;
        if (_count < 0) _count = 0;
    }
    #endregion
}
