/*
 * Holds every MyAnimationBase below this object, inactive ones included, and keeps them disabled
 * from Awake until StartAni enables them all, which runs their OnEnable rewinds.
 */
using UnityEngine;

public class MyAnimationTimer : MonoBehaviour
{
	private MyAnimationBase[] _myAnimations;

	public MyAnimationTimer()
	{
	}

	private void Awake()
	{
		this._myAnimations = base.GetComponentsInChildren<MyAnimationBase>(true);
		for (int i = 0; i < (int)this._myAnimations.Length; i++)
		{
			this._myAnimations[i].enabled = false;
		}
	}

	public void StartAni()
	{
		for (int i = 0; i < (int)this._myAnimations.Length; i++)
		{
			this._myAnimations[i].enabled = true;
		}
	}
}
