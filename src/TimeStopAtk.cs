/*
 * Stops the shared play timer for a while after the caster kills something, with a set chance.
 * Start subscribes Kill to the caster's additionalKill event. Kill rolls against _firePercent,
 * shows a particle above the caster and, outside PvP, loads _restTimeStopFrame from _timerFrame.
 * While that count is positive, MyFixedUpdate lowers it and PlayManager.Instance.TimerFrame by one
 * per fixed tick. Set stores the chance and duration and builds the description once, which is why
 * UpdateSkillInformValue is empty.
 */
using UnityEngine;

public sealed class TimeStopAtk : D0_SkillBase
{
	#region member, property
	MyRan myRan;

	MySecurityInt _timerFrame;
	/// <summary>
	/// Frames left in the current time stop; 0 means none is active.
	/// </summary>
	MySecurityInt _restTimeStopFrame;

	#region skill element
	/// <summary>
	/// Trigger chance in hundredths of a percent, out of 10000.
	/// </summary>
	MySecurityInt _firePercent;
	#endregion	// skill element
	#endregion

	// overriding
	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (_charac != null) { _charac.additionalKill -= Kill; }

		base.Destroyed(comp, isImmediate);
	}

	#region MonoBehaviourFunc
	private void Awake()
	{
		base.Awake();
		
		if (_restTimeStopFrame == null)
		{
			// Created here so MyFixedUpdate can read it before any Kill has run.
			_restTimeStopFrame = new MySecurityInt(0);
		}
	}

	void Start()
	{
		myRan = RandomManager.GetRan();
		
		base.InitStart();
		
		if (_charac != null)
		{
			_charac.additionalKill += Kill;
		}
	}

	private void OnEnable()
	{
		AddOnlyPlaySceneFixedUpdate();
	}

	private void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}
	#endregion MonoBehaviourFunc

	#region override function
	public override void MyFixedUpdate()
	{
		if (_restTimeStopFrame.Value <= 0)
		{
			return;
		}

		--_restTimeStopFrame.Value;

		print(PlayManager.Instance.TimerFrame+ ", " + PlayManager.Instance.FlowTime);
		--PlayManager.Instance.TimerFrame;
		print(PlayManager.Instance.TimerFrame + ", " + PlayManager.Instance.FlowTime);
		print("End!");
	}
	#endregion  // overriding function

	#region private, protected
	void SetFireObj()
	{
		if (s_MyName == null)
		{
			return;
		}

		// No object is popped when play effects are turned off; the rest of Kill still runs.
		ObjBase ob = DefineManager.IsIgnorePlayEffect ? null : BaseObjPoolManager.Pop(s_MyName, _charac);

		if (ob == null)
		{
			return;
		}
		
		Vector3 orgScale = Vector3.one;
		ob.scale = orgScale;
		ob.pos = _charac.myPos + Vector2.up * _charac.height;
	}
	#endregion // private, protected

	#region public function
	private void Kill(int value)
	{
		if (_firePercent == null)
		{
			return;
		}

		// The roll must fall below the chance. Example: 12.5% is stored as 1250, so rolls 0 to
		// 1249 pass.
		if (myRan.Ran(0, 10000) >= _firePercent.Value)
		{
			return;
		}

		SetFireObj();

		if (_isPvp)
		{
			return;
		}

		if (_timerFrame == null)
		{
			// Falls back to 120 frames when Set never provided a duration.
			_timerFrame = new MySecurityInt(120);
		}
		// The count is overwritten, not added to, so a kill during a stop restarts the full
		// duration.
		_restTimeStopFrame.Value = _timerFrame.Value;
	}

	public new void Set(int skillId, float firePercent, int timerFrame, string particleName)
	{
		BaseSet(skillId, particleName);
		
		// Example: 12.5 × 100 = 1250.
		_firePercent = new MySecurityInt(Mathf.RoundToInt(firePercent * 100));
		_timerFrame = new MySecurityInt(timerFrame);
		// Both parameters are pre-formatted strings, and the ParamType array holds two default
		// entries.
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_TimeStopAtk"), new object[] { firePercent.ToString("0.0"), (timerFrame / 60f).ToString("0.0")}, new Srlz_SkillInform.ParamType[2]);
	}

	// overriding
	public override void UpdateSkillInformValue()
	{ }
	#endregion function
}
