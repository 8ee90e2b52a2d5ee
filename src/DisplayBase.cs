/*
 * Base for the stacked on-screen notices that DisplayManager places and removes. An item enters at
 * the manager's start position and slides vertically, 0.4 units per fixed step, to the target Move
 * gives it. It then waits until the play timer passes its end frame plus a linger period and asks
 * the manager to delete it by id. Del slides it up to y 30 and deactivates it. When loading
 * in-game, Load puts it back at its saved target and list slot.
 */
using UnityEngine;
using System.Collections;

public abstract class DisplayBase : ObjBase
{
	public 		DisplayWindowType 	displayType;
	public 		SlicedSprite 		bgSprite;
	public 		MyDynamicStringSprite informStringSprite;
	public 		Transform 			ornamentTf;
	public 		int 				id;
	public 		int 				listIdx;
	public 		float 				myHeight;
	private 	Coroutine 			_movingCor;			// 이동 코루틴
	protected 	int 				_endTimeFrame;		// 끝나는 시간
	protected 	int					_waitDelTimeFrame;	// 지우기전 머무는 시간
	protected 	Vector3				_targetPos;
	
	private void Awake()
	{
		base.Awake();
		if(GameManager.Instance.isLoadingIngame) PlayManager.Instance.loadCompAction += Load;
	}

	public virtual void Load()
	{
		if(!gameObject.activeSelf) return;
		
		Move(_targetPos, 0, 0);
		DisplayManager.Instance.InsertToDisplaylistWhenLoad(listIdx, this);
	}

	protected new void OnEnable()
	{
		base.OnEnable();
		tf.position = DisplayManager.Instance.displayStartPos + (Vector3.up * myHeight * 0.5F);
	}

	public virtual void GetScore(int amount) { }
	
	public void Move(Vector3 targetPos, int timerFrame, int waitDelTimerFrame)
	{
		_targetPos = targetPos;
		if(_movingCor != null) StopCoroutine(_movingCor);
		_movingCor = StartCoroutine(_Move(targetPos, timerFrame, waitDelTimerFrame));
	}

	private IEnumerator _Move(Vector3 targetPos, int timerFrame, int waitDelTimerFrame)
	{
		// A timerFrame of 0, which the manager passes when it only restacks items, keeps the
		// earlier end frames, so moving an item does not reset its lifetime.
		if(timerFrame > 0)
		{
			_endTimeFrame = PlayManager.Instance.TimerFrame + timerFrame;
			_waitDelTimeFrame = _endTimeFrame + waitDelTimerFrame;
		}
		// Move
		float vectorGap;
		while((vectorGap = (tf.position.y - targetPos.y)) > 0.01F)
		{
			yield return new WaitForFixedUpdate();
			if(vectorGap > 0.4F) tf.position -= Vector3.up * 0.4F;
			else tf.position = targetPos;
		}
		while((vectorGap = (tf.position.y - targetPos.y)) < -0.01F)
		{
			yield return new WaitForFixedUpdate();
			if(vectorGap < -0.4F) tf.position += Vector3.up * 0.4F;
			else tf.position = targetPos;
		}

		// 시간만큼 정지
		float time;
		if(PlayManager.Instance.TimerFrame < _endTimeFrame)
		{
			// 0.0166667 is one frame at 60 per second, so 90 frames left gives a 1.5-second wait;
			// the loop after it waits out any remaining gap between the timer and real time.
			time = (float)(_endTimeFrame - PlayManager.Instance.TimerFrame) * 0.0166667F;
			yield return new WaitForSeconds(time);
			while(PlayManager.Instance.TimerFrame < _endTimeFrame)
			{
				yield return new WaitForFixedUpdate();
			}
		}
		
		while(PlayManager.Instance.TimerFrame < _waitDelTimeFrame)
		{
			yield return new WaitForFixedUpdate();
		}
		
		_movingCor = null;
		DisplayManager.Instance.DelDisplay(id);
	}

	public void Del()
	{
		if(_movingCor != null) StopCoroutine(_movingCor);
		_movingCor = null;
		if(gameObject.activeSelf) StartCoroutine(_Del());
	}

	private IEnumerator _Del()
	{
		Vector3 targetPos = tf.position;
		targetPos.y = 30F;
		while(tf.position.y - targetPos.y < -0.01F)
		{
			yield return new WaitForFixedUpdate();
			tf.position += Vector3.up * 0.4F;
		}
		gameObject.SetActive(false);
	}
}
