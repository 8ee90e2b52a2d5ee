/*
 * A cooldown-driven monster skill that takes a pooled particle object and places it on a character
 * whose attack target is this skill's owner, or at a random normal-location position if none is
 * found. After five seconds it tells the object's BlackHole component to shoot. MyFixedUpdate
 * polls CheckTimer from the cooldown base and starts one coroutine per firing, so several can
 * overlap. Set supplies the particle name and cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class Mon_BlackHoleGenerator : D0_CooltimeSkillBase
{
	private BuffType _buffType;

	private PosType _posType;

	private MyRan myRan;

	private void Start()
	{
		InitStart();
		if (TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		myRan = RandomManager.GetRan();
		_curCount = 100000;
	}

	private IEnumerator _PlaySkill()
	{
		ObjBase fireOb = BaseObjPoolManager.Pop(s_MyName, null);
		// When the pool is empty, a new instance is built from the prefab path and registered with
		// the owner through AddMadeObj. If that also returns null, the coroutine ends without
		// firing.
		if (fireOb == null)
		{
			fireOb = BaseObjPoolManager.MakeObjFromPath(null, "Play/Particles/SkillParticles/Prefabs/", s_MyName, 9999);
			if (fireOb == null)
			{
				yield break;
			}
			_charac.AddMadeObj(fireOb);
		}
		bool isFind = false;
		List<Character> characList = CharacManager.Instance.characList;
		for (int i = 0; i < characList.Count; i++)
		{
			// Only the first character found targeting the owner is used.
			if (characList[i].attack.Target == _charac)
			{
				isFind = true;
				fireOb.tf.position = characList[i].myPos;
				break;
			}
		}
		if (!isFind)
		{
			Vector3 tempPos = PlayManager.Instance.GetRandomPos(myRan, Location.normal);
			fireOb.tf.position = tempPos;
		}
		fireOb.go.SetActive(true);
		yield return new WaitForSeconds(5f);
		fireOb.GetComponent<BlackHole>().Shoot();
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		if (CheckTimer())
		{
			StartCoroutine(_PlaySkill());
		}
	}

	public void Set(int skillId, int coolTime, string particleName)
	{
		_skillId = skillId;
		OriginCooltime = new MySecurityInt(coolTime);
		s_MyName = particleName;
		if ((bool)_charac)
		{
			_charac.UpdateSkillBase(_myIdx, this);
		}
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@BlackHoleGeneratorText"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
