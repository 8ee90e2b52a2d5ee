/*
 * Base behaviour for an in-play artifact button that charges over a cooldown, spends mana when
 * fired and shows its info on a long press. The Base methods are not Unity messages, so a subclass
 * calls them itself. BaseAwake must come before BaseStart, because BaseStart uses the transform
 * and secured counters that BaseAwake creates. BaseStart registers the artifact in PlayManager's
 * arrays at myIdx and derives the final cooldown and mana cost from skillLevel. ButtonDown and
 * ButtonUp route a press to the artifactSkill delegate, and drag artifacts first preview their
 * area through _ShowRange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArtifactSkillBase : FixedUpdateBase
{
    public enum ArtifactType { none = 0, click = 1, drag = 2 }

    const string s_Brightness = "_Brightness";

    // Local
    [HideInInspector]
    public System.Collections.Generic.List<string> informStringList;

    // External
    public MagicAction magicAction;

    public int myIdx;
    public int myId;

    public ArtifactType artifactType;

    /// <summary>
    /// When true, the drag preview highlights monsters in range; otherwise it highlights characters
    /// from CharacManager.
    /// </summary>
    public bool isEffectToMonster_OnlyDrag;

    public System.Action<Vector2> artifactSkill;
    public RadialGageSprite gage;

    /// <summary>
    /// The final cooldown is cooltimeFrame + bonusCoolTimeFrame × skillLevel, computed in
    /// BaseStart; the mana fields combine the same way.
    /// </summary>
    public int cooltimeFrame;
    public int bonusCoolTimeFrame;
    public int needManaAmount;
    public int bonusManaAmount;

    public float range;

    [HideInInspector]
    public bool isCanFire = false;

    public int skillLevel;

    private float _scale;

    [HideInInspector]
    public bool isScaleUp = false;
    [HideInInspector]
    public bool isEmptyMana = true;

    private GameObject _showRange;

    // private
    protected Transform _tf;
    protected Transform _artifactBgChidTf;

    protected bool _isTouching = false;
    protected bool _isShowingInform = false;
    /// <summary>
    /// Set when a long press opens the info panel on a click artifact, so releasing that press does
    /// not fire the skill.
    /// </summary>
    protected bool _isCancel = false;
    protected int _touchingTimerFrame;
    protected MySecurityInt _resultCooltimeFrame;
    protected MySecurityInt _resultNeedManaAmount;
    protected int _count;

    protected void OnDestroy()
    {
        magicAction = null;
        gage = null;
        _showRange = null;
        _artifactBgChidTf = null;
        _tf = null;
    }

    protected void BaseAwake()
    {
        _tf = GetComponent<Transform>();

        isEmptyMana = true;
        _showRange = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Play/UI/Prefabs/ShowArtifactRange"));
        _showRange.SetActive(false);
        _scale = 1F;
        // Starting at a million makes the first count check pass for any cooldown up to that size,
        // so the artifact begins ready to fire instead of charging first.
        _count = 1000000;

        this._resultCooltimeFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
        this._resultNeedManaAmount = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    public virtual void Init(int level)
    {
    }

    protected void BaseStart()
    {
        int i = this.myIdx;
        PlayManager.Instance.artifactSkillBases[i] = this;
        // A fair game fixes the level at 3 regardless of the equipped item's level.
        this.skillLevel = ( PlayManager.Instance.IsFairGame ) ? 3 : PlayerData.Instance.magicEquipData.mds[i].itemLevel;
        PlayManager.Instance.artifacts[i] = gameObject;
        _tf.parent = PlayManager.Instance.transform;
        _tf.localScale = Vector3.one;

        _artifactBgChidTf = PlayManager.Instance.artifactsBg.transform.FindChild(i.ToString());
        _tf.position = _artifactBgChidTf.position;
        if (gage != null)
            gage.UpdateGage(0f);

        this._resultCooltimeFrame.Value = cooltimeFrame + (bonusCoolTimeFrame * skillLevel);
        this._resultNeedManaAmount.Value = needManaAmount + (bonusManaAmount * skillLevel);
        
        // Reduce needMana Percent 처리.
        this._resultNeedManaAmount.Value -= (int)(this._resultNeedManaAmount.Value * PlayManager.Instance.item_reduceNeedManaPercent);

        gage.transform.localPosition = Vector3.right * 0.14F;
        gage.gameObject.AddComponent<SetChildsSortingOrder>().sortingOrder = 2;

        GameObject go = GameManager.Instance.LoadPrefab("Artifacts/InGame/Prefabs/ShowNeedMana",
            _tf, Vector3.down * 3.87F, Vector3.one);
        NumberSprite numSprite = go.transform.GetComponentInChildren<NumberSprite>();
        numSprite.UpdateNumber(false, this._resultNeedManaAmount.Value);

		go = GameManager.Instance.LoadPrefab("Artifacts/InGame/Prefabs/bg"	, _tf, Vector3.zero, Vector3.one);
		go.GetComponent<UICharacterSprite>().RemakeSprite(false,0,"bgi" + Singleton<MagicDataManager>.Instance.GetGrade(myId));
    }

    protected void BaseFixedUpdate()
    {
        if (_isTouching)
        {
            _touchingTimerFrame++;
            // After more than 30 held frames the info panel opens. Once it is open, it closes as
            // soon as the pointer is over no 2D collider under the UI camera.
            if (_isShowingInform)
            {
                Collider2D collider2D = Physics2D.OverlapPoint(PlayManager.Instance.UICam.ScreenToWorldPoint(Input.mousePosition));
                if (collider2D == null)
                    PlayManager.Instance.ShutDownSkillInform();
            }
            else if (_touchingTimerFrame > 30)
            {
                _isShowingInform = true;
                if (this.artifactType == ArtifactType.click) this._isCancel = true;
                PlayManager.Instance.ShowMagicInform(this);
            }
        }
        switch (artifactType)
        {

            case ArtifactType.none:
                return;
            case ArtifactType.click:
            case ArtifactType.drag:
                if (isCanFire)
                {
                    PlayScaleAnimation();
                    return;
                }
                _count++;
                // The gauge falls from full toward empty as the cooldown runs: with a 300-frame
                // cooldown, a count of 150 shows 0.5.
                gage.UpdateGage(1F - (float)_count / (float)_resultCooltimeFrame.Value);

                if (_count >= _resultCooltimeFrame.Value)
                {
                    // Reaching the cooldown resets the counter for the next cycle and flashes the
                    // button through _ShowCanFire.
                    _count = 0;
                    isCanFire = true;
                    StartCoroutine(_ShowCanFire());
                }
                break;
        }
    }
    public void PlayScaleAnimation()
    {
        if (isEmptyMana) return;

        // Scale moves 0.002 per fixed frame between 0.975 and 1.025, turning at each bound, so one
        // sweep takes about 25 frames.
        if (isScaleUp)
        {
            _scale += 0.002F;
            if (_scale >= 1.025f)
                isScaleUp = false;
        }
        else
        {
            _scale -= 0.002F;
            if (_scale <= 0.975f)
                isScaleUp = true;
        }
        _tf.localScale = Vector3.one * _scale;
    }


    public void ButtonDown()
    {
        // Touch state resets before the readiness check, so a long press can show info even while
        // the artifact is charging or out of mana.
        _touchingTimerFrame = 0;
        _isTouching = true;
        _isShowingInform = false;
        _isCancel = false;

        if (!isCanFire || isEmptyMana) return;

        switch (artifactType)
        {
            case ArtifactType.none:
                return;
            case ArtifactType.drag:
                // The indicator's scale is the range divided by six.
                _showRange.transform.localScale = Vector3.one * range * 0.16666666666F;

                StartCoroutine(_ShowRange());
                break;
            case ArtifactType.click:
                break;
        }
    }

    public void ButtonUp(GameObject button)
    {
        _isTouching = false;
        PlayManager.Instance.ShutDownSkillInform();

        // Nothing fires during cooldown, without mana, or after a long press that opened a click
        // artifact's info.
        if (!isCanFire || isEmptyMana || _isCancel) return;

        switch (artifactType)
        {
            case ArtifactType.none:
                return;
            case ArtifactType.drag:
                // A drag fires only if the preview is active at release, which _ShowRange allows
                // only after the pointer has left the button; releasing over the button therefore
                // cancels.
                if (artifactSkill == null || !_showRange.activeSelf) return;

                _showRange.SetActive(false);
				
                // The skill receives the preview's world position; mana is deducted afterwards,
                // and the button returns to charging at normal scale.
                artifactSkill(_showRange.transform.position);
				ManaManager.Instance.Mana -= _resultNeedManaAmount.Value;
                isCanFire = false;
                _scale = 1f;
                _tf.localScale = Vector3.one * _scale;
                break;
            case ArtifactType.click:
                if (artifactSkill == null) return;

				ManaManager.Instance.Mana -= _resultNeedManaAmount.Value;
                _scale = 1f;
                _tf.localScale = Vector3.one * _scale;
                isCanFire = false;
                // A click artifact fires at the button's own position, and mana is deducted before
                // the call.
                artifactSkill(button.transform.position);
                break;
        }
    }


    IEnumerator _ShowCanFire()
    {
        Material mat = gameObject.GetComponent<Renderer>().material;
        // Brightness drops from 3 back to 1 in steps of 0.04 over 51 frames.
        mat.SetFloat(s_Brightness, 3f);
        for (int i = 50; i >= 0; i--)
        {
            yield return null;
            mat.SetFloat(s_Brightness, 1f + i * 0.04f);
        }
    }

    IEnumerator _ShowRange()
    {
		bool isJustButtonDown = false;
		// Loops only while the left button or touch stays down, and the preview follows the
		// pointer in main-camera world space.
		while (Input.GetMouseButton(0))
		{
			Vector3 tempPos = PlayManager.Instance.MainCam.ScreenToWorldPoint(Input.mousePosition);

            Collider2D collider2D = Physics2D.OverlapPoint(PlayManager.Instance.UICam.ScreenToWorldPoint(Input.mousePosition));
            if (collider2D != null && collider2D.GetComponent<ArtifactSkillBase>() == this)
            {
                // isJustButtonDown starts false, so the preview first appears when the pointer
                // moves from over the button to off it. It hides again whenever the pointer
                // returns.
                if (!isJustButtonDown)
                {
                    isJustButtonDown = true;
                    _showRange.SetActive(false);
                }
            }
            else
            {
                if (isJustButtonDown)
                {
                    isJustButtonDown = false;
                    _showRange.SetActive(true);
                }

                tempPos.z = 150f; // For Zorder, 몬스터 Z값의 평균이 150 정도.
                _showRange.transform.position = tempPos;
                Vector2 tempVec2 = tempPos;
                float rangePow = range * range;

                List<Character> characs = isEffectToMonster_OnlyDrag ? MonsterManager.Instance.monsterList : CharacManager.Instance.characList;
                try
                {
                    for (int i = 0; i < characs.Count; i++)
                    {
						if (characs[i] == null)
						{
							continue;
						}
                        Vector2 characPos = characs[i].myPos;
                        Vector2 dis = characPos - tempVec2;
                        // Uses the same ellipse test as the buff range: y is doubled before
                        // comparing to the range squared, and each character inside shows its
                        // target marker.
                        dis.y *= 2f; // yRate!
                        if (dis.x * dis.x + dis.y * dis.y < rangePow)
                        {
                            characs[i].ShowTargetRender();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.Log("ArtifactSB Err = " + ex);
                }
            }
            yield return null;
        } // while (Input.GetMouseButton(0))
    }

    public int ResultCooltimeFrame
    {
        get { return this._resultCooltimeFrame.Value; }
    }
    public int ResultNeedManaAmount
    {
        get { return this._resultNeedManaAmount.Value; }
    }

    private EasterEggSticker _easterEggSticker;
    public void ShowEastegg(string inform, Vector3 pos)
    {
        // The sticker is created on the first call and reused for later calls.
        if (_easterEggSticker == null)
        {
            GameObject go = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Artifacts/InGame/Prefabs/EasterEggSticker"));
            _easterEggSticker = go.GetComponent<EasterEggSticker>();
        }
        _easterEggSticker.Show(inform, pos);
    }
}
