/*
 * Speeds up a ShootObj each physics step: Awake records its starting speedUnit, OnEnable puts it
 * back and joins the play-scene fixed update, and MyFixedUpdate adds 0.02 per step, so a reused
 * shot starts slow again.
 */
using UnityEngine;
//--------------------------------------------
// 날아가는 ShootObj에 가속을 붙입니다.
// 화살 등에 붙였음.
//--------------------------------------------
[RequireComponent(typeof(ShootObj))]
public class AccelShootObj : FixedUpdateBase
{
	private 	ShootObj	_shootObj;
	private 	float		_oriSpeedUnit;
		
	private void Awake()
	{
		_shootObj = GetComponent<ShootObj>();
		_oriSpeedUnit = _shootObj.speedUnit;
	}

	private void OnEnable()
	{
		_shootObj.speedUnit = _oriSpeedUnit;
		AddOnlyPlaySceneFixedUpdate();
	}

	private void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}

	public override void MyFixedUpdate() 
	{
		_shootObj.speedUnit += 0.02f;
	}
}
