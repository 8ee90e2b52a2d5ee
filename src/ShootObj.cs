/*
 * Homing projectile that travels from an attack position to a target character and applies damage
 * on arrival. Shoot stores the target, attacker, damage values and start point, then registers the
 * object with p_ShootObjManager. OnEnable applies a speed bonus and the starting angle. Move
 * advances one step and returns false once GiveDamage has run. The bonus added in OnEnable is
 * subtracted in OnDisable, so reusing the object does not stack it.
 */
using UnityEngine;

public class ShootObj : ObjBase
{

    public int updateRotationValue = 3;
    public float speedUnit = 1.25f;
    public string soundName = string.Empty;

	public bool isPushToObjectPool;

    private FixedUpdateBase.AdditionalCallback _additionalAttack;

    private Character _targetCharac;
    public Character deskCharac;
    private DamageType _damageType;
    private int _timer = 0;
    private float _atkPower = 0;
    private int _attribute = -1;
    private float _targetHeight = 0;
    private Vector2 _startPos;
    private bool _isFixAngle = false;
    private float _criVal;
    private float _addedSpd;

    private AudioClip _audioClip;
    private Location _parentLocation;
    private Renderer[] _renderers;
    private bool _isHaveSound;

	private bool _isPushed = false;

    private Vector2 _myPos;
    /// <summary>
    /// Setting MyPos also sets pos, which keeps the 2D position and the transform in step.
    /// </summary>
    public Vector2 MyPos
    {
        get { return _myPos; }
        set
        {
            _myPos = value;
            this.pos = (Vector3)value;
        }
    }

    void Awake()
    {
        AddPreLoadComp("ShootObj", this);
        base.Awake();
        // Renderers are cached including inactive children, since Move re-sorts all of them.
        _renderers = GetComponentsInChildren<Renderer>(true);
        if (soundName.CompareTo(string.Empty) != 0)
        {
            _isHaveSound = true;
            PlayManager.Instance.GetAudioClip(ref _audioClip, soundName, true);
        }
    }

    void OnDestroy()
    {
        if (_isHaveSound && PlayManager.Instance != null)
            PlayManager.Instance.CollectAudioClip(soundName);
    }

    void OnDisable()
    {
        base.OnDisable();
        this.speedUnit -= _addedSpd;
    }

    void OnEnable()
    {
        base.OnEnable();
        _isPushed = false;
        _timer = 0;

        // 못 초기화 되었다면 종료.
        if (_targetCharac == null || deskCharac == null)
        {
            return;
        }

        // 가속 퍼센트 계산.
        if (deskCharac.IsContain(Character.CharacType.Pvp))
        {
            // The bonus is speedUnit times the accel percent, taken from the PvP manager for PvP
            // attackers: 1.25 with 0.2 adds 0.25, for a speed of 1.5.
            if (Singleton<PvpPlayManager>.Instance.item_shootObjAccelPercent != null)
                this._addedSpd = this.speedUnit * Singleton<PvpPlayManager>.Instance.item_shootObjAccelPercent.Value;
            else
                this._addedSpd = 0f;
        }
        else
        {
            if (PlayManager.Instance.item_shootObjAccelPercent != null)
                this._addedSpd = this.speedUnit * PlayManager.Instance.item_shootObjAccelPercent.Value;
            else
                this._addedSpd = 0f;
        }
         
        this.speedUnit += this._addedSpd;
        
        // A target that is no longer active is swapped for a monster within 5 of the current
        // position, if one exists.
        if (!_targetCharac.isActive)
        {
            Character findedCharac = deskCharac.enemyDtr.FindMonsterInRange(this.MyPos, 5);
            if (findedCharac != null)
                _targetCharac = findedCharac;
        }


        // The aim point is half the target's height above its position.
        var dis =  (Vector3)(_targetCharac.myPos - _startPos + Vector2.up * _targetHeight);

        if (_isFixAngle)
        {
            tf.localEulerAngles = Vector3.zero;
        }
        else
        {
            tf.localEulerAngles = Vector3.forward * Mathf.Atan2(dis.y, dis.x) * Mathf.Rad2Deg;
        }

        // A horizontal offset over 100 sends a poolable object straight to ParallelManager.Push.
        if (dis.x > 100 && this.isPushToObjectPool && this.objName != null &&
            Singleton<ParallelManager>.Instance != null)
        {
            Singleton<ParallelManager>.Instance.Push(this.objName, this);
        }
	}

	public bool Move()
	{
        var dis = _targetCharac.myPos - this.MyPos + Vector2.up * _targetHeight;
        
        // 타겟이 죽었으면
        if (!_targetCharac.isActive)
        {
            // 가계속의 몬스터중 5 보다 더 가까우면 바꾼다. (주변몹에 달라붙지 않게)
            Character findedCharac = deskCharac.enemyDtr.FindMonsterInRange(this._myPos, 5);
            if (findedCharac != null)
            {
                dis = _targetCharac.myPos - _startPos + Vector2.up * _targetHeight;
                _targetCharac = findedCharac;
            }
        }

		// rate is speedUnit over the Manhattan distance, so each step covers speedUnit in |dx| +
		// |dy|. With speed 1.25, a distance of 10 gives 0.125, and any distance under about 1.67
		// gives 0.75 or more, which counts as a hit.
		var distanceMul = System.Math.Abs (dis.x) + Mathf.Abs (dis.y);
		var rate = speedUnit / distanceMul;

		if (rate >= 0.75f) {
			return GiveDamage ();
		}
        MyPos += new Vector2(dis.x * rate, dis.y * rate);

        // With updateRotationValue 3, the mask matches when the low two bits are set, so angle and
        // sorting refresh on every fourth call.
        if ((_timer++ & updateRotationValue) == updateRotationValue)
        {
            if (!_isFixAngle)
            {
                angle = Vector3.forward * Mathf.Atan2(dis.y, dis.x) * Mathf.Rad2Deg;
            }

            // The sorting order is y × −10, truncated; for example, y 2.35 gives −23.
            int orderVal = (int)(_myPos.y * -10);
            for (int i = 0; i < _renderers.Length; ++i)
            {
                EmptySingleton<p_PlayManager>.Instance.UpdateSortingOrder(_renderers[i], orderVal, true);
            }
        }
        return true;
	}

    public bool GiveDamage()
    {

		// _isPushed, cleared in OnEnable, makes damage land at most once per activation.
		if (_isPushed) {
			return true;
		}
		_isPushed = true;

		// When the object is not pooled, SetActive(false) runs OnDisable before damage is applied,
		// which removes the speed bonus.
		if (this.isPushToObjectPool &&
			this.objName != null && Singleton<ParallelManager>.Instance != null) {
			Singleton<ParallelManager>.Instance.Push (this.objName, this);
		} else {
			this.gameObject.SetActive (false);
		}
		this.MyPos = _targetCharac.myPos + Vector2.up * _targetHeight;
        EmptySingleton<p_InSoundManager>.Instance.PlaySE(_audioClip, _parentLocation);

        var criVal = _criVal;
        // magical and ignoreMagical differ only in the fourth argument to GetMagicalDamage;
        // ignorePhysical and the default differ only in the fifth argument to GetDamage.
        switch (_damageType)
        {
            case DamageType.magical:
                _targetCharac.hp.GetMagicalDamage(deskCharac, _atkPower, _attribute, false, true);
                break;
            case DamageType.ignoreMagical:
                _targetCharac.hp.GetMagicalDamage(deskCharac, _atkPower, _attribute, true, true);
                break;
            case DamageType.ignorePhysical:
                _targetCharac.hp.GetDamage(deskCharac, _atkPower, _attribute, criVal, true, true);
                break;
            default:
                _targetCharac.hp.GetDamage(deskCharac, _atkPower, _attribute, criVal, false, true);
                break;
        }
        if (_additionalAttack != null)
        {
            _additionalAttack(_targetCharac, criVal, _atkPower, _attribute, false);
        }
        // The callback is cleared after one use, so a reused object does not carry it into its
        // next shot.
        _additionalAttack = null;
		return false;
	}

    public void Shoot(Character target_, Character deskCharac_, DamageType damageType, Vector2 atkPos, float attackPower, FixedUpdateBase.AdditionalCallback additionalAttack, int attribute, float criVal, Location parentLocation, int isFixAngle = 0)
    {
        _damageType = damageType;
        _targetCharac = target_;
        // Half the target height is stored once here, and later retargets keep this value.
        _targetHeight = target_.height * 0.5f;
        this.deskCharac = deskCharac_;
        _startPos = atkPos;
        if (this.tf == null)
        {
            Debug.LogError("Shoot But Not Awaked!");
        }
        else
        {
            this.MyPos = _startPos;
        }
        _atkPower = attackPower;
        _additionalAttack = additionalAttack;
        _attribute = attribute;
        this._criVal = criVal;
        this._parentLocation = parentLocation;

        // Any positive isFixAngle keeps the angle at zero instead of facing the target.
        _isFixAngle = (isFixAngle > 0);

        if (EmptySingleton<p_ShootObjManager>.Instance != null)
        {
            EmptySingleton<p_ShootObjManager>.Instance.AddAttack(this);
        }
    }

    public float SpeedUnit
    {
        set { this.speedUnit = value; }
    }
}
