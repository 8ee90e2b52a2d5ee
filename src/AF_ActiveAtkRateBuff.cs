/*
 * Artifact skill that gives a timed percentAtkRate buff, always under buff id 199, to every
 * character in CharacManager's list inside an elliptical range around the firing point. The
 * percent is base plus bonus per skill level, fixed in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveAtkRateBuff : ArtifactSkillBase
{
	public int int_basePercent;
	public int int_bonusPercent;
	public int timerFrame;

	float _range;
	float _rangePow;
	MySecurityFloat _resultPercent;

	public override void Init(int level)
	{
		informStringList = new List<string>();
		informStringList.Add(string.Format(Localization.Get("@AF_ActiveAtkRateBuffText"), Mathf.RoundToInt(range * 10f), int_basePercent + int_bonusPercent * level));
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

		// Computed once here from skillLevel; Init works out the same sum from its own level
		// argument only for the text.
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

            // Doubling y before comparing with the squared range makes the hit area an ellipse.
            // For range 3, a character 2.9 to the side passes (8.41 < 9) and one 1.6 above does
            // not.
            dis.y *= 2f;

			if(dis.x * dis.x + dis.y * dis.y < _rangePow)
			{
				Singleton<BuffCollectManager>.Instance.GiveBuff(doppleList[i], BuffType.percentAtkRate, timerFrame, _resultPercent, 199, -2);
			}
		}
	}        
}
