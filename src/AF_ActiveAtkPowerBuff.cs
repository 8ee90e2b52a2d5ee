/*
 * Artifact skill that gives a timed percentAtkPower buff, under the configured buffId, to every
 * character in CharacManager's list that stands inside an elliptical range around the firing
 * point. Start fixes the squared range and the buff percent from the skill level.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveAtkPowerBuff : ArtifactSkillBase
{
	public int int_basePercent;
	public int int_bonusPercent;

	public int buffId;
	public int timerFrame;

	float _range;
	float _rangePow;
 	MySecurityFloat _resultPercent;

	public override void Init(int level)
	{
		informStringList = new List<string>();
		// Text shows range times ten, rounded, and the percent: range 1.5 with base 10 and bonus 5
		// at level 3 gives 15 and 25.
		informStringList.Add(string.Format(Localization.Get("@AF_ActiveAtkPowerBuffText"), Mathf.RoundToInt(range * 10f), int_basePercent + int_bonusPercent * level));
	}

	private void Awake()
	{
		BaseAwake();
	}

	private void OnEnable()
	{
		AddOnlyPlaySceneFixedUpdate();
	}

	private void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}

	private void Start()
	{
		BaseStart();

		_range = range;
		_rangePow = _range * _range;

		_resultPercent = new MySecurityFloat(int_basePercent + int_bonusPercent * skillLevel);

		artifactSkill += Fire;
	}

	public override void MyFixedUpdate()
	{
		BaseFixedUpdate();
	}

	private void Fire(Vector2 myPos)
	{
		Vector3 pos = myPos;
		pos.z = 0f;

		List<Character> doppleList = CharacManager.Instance.characList;
		for(int i = 0; i < doppleList.Count; i++)
		{
			Vector2 _targetPos = doppleList[i].transform.position;
			Vector2 dis = _targetPos - myPos;

            // Vertical distance counts double, so the area is half as tall as it is wide. With
            // range 3, a character 1.6 above is out because 3.2 squared exceeds 9.
            dis.y *= 2f;

			if(dis.x * dis.x + dis.y * dis.y < _rangePow)
			{
				Singleton<BuffCollectManager>.Instance.GiveBuff(doppleList[i], BuffType.percentAtkPower, timerFrame, _resultPercent, buffId, -2);
			}
		}
	}        
}
