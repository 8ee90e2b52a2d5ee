/*
 * A passive monster skill that, on every frame, pushes each character within _range of the owner
 * out to the edge of that range, measuring distance with the vertical axis doubled. It also
 * attaches an effect object scaled to the range under the owner. The SaveAndLoad hooks destroy
 * that object before a save and rebuild it afterwards, and Destroyed unhooks them. MakeObj reads
 * _range in Start, so Set is expected to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class Mon_BlockComeToMe : D0_SkillBase
{
	private float _range;

	private float _rangePow;

	private GameObject _effectObj;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			StartCoroutine(_CheckComeToMe());
			MakeObj();
			SaveAndLoad.Instance.preSaveAction += PreSave;
			SaveAndLoad.Instance.afterSaveAction += MakeObj;
		}
	}

	private void MakeObj()
	{
		// Child scale grows linearly with range: range 3 gives 3 * 0.3334 - 0.4 ≈ 0.6.
		Vector3 localScale = Vector3.one * (_range * 0.3334f - 0.4f);
		_effectObj = GameManager.Instance.LoadPrefab("Play/Effects/Prefabs/" + s_MyName, _tf, Vector3.zero, Vector3.one);
		foreach (Transform item in _effectObj.transform)
		{
			item.localScale = localScale;
		}
	}

	private void PreSave()
	{
		Object.Destroy(_effectObj);
		_effectObj = null;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (SaveAndLoad.Instance != null)
		{
			SaveAndLoad.Instance.preSaveAction -= PreSave;
			SaveAndLoad.Instance.afterSaveAction -= MakeObj;
		}
		if (Singleton<ParallelManager>.Instance != null)
		{
			Singleton<ParallelManager>.Instance.DelObj(_effectObj);
		}
		base.Destroyed(comp, isImmediate);
	}

	private IEnumerator _CheckComeToMe()
	{
		while (true)
		{
			yield return null;
			Vector2 myPos = _charac.myPos;
			List<Character> characList = CharacManager.Instance.characList;
			int i = 0;
			while (i < characList.Count)
			{
				Character curTarget = characList[i];
				Vector2 targetPos = curTarget.myPos;
				Vector2 dis = targetPos - myPos;
				// Doubling dy makes the field an ellipse that reaches half as far vertically as
				// horizontally in world units.
				dis.y *= 2f;
				if (dis.x * dis.x + dis.y * dis.y < _rangePow)
				{
					// percent stretches the scaled offset to exactly _range: at a scaled distance
					// of 2 with _range 3, percent is 0.5, so the offset grows 1.5 times.
					float percent = _range / Mathf.Sqrt(dis.x * dis.x + dis.y * dis.y) - 1f;
					// dy is halved back to world units before moving, so the push keeps the
					// character's direction from the owner.
					dis.y *= 0.5f;
					Run run = curTarget.run;
					Vector2 nextPos = curTarget.myPos + dis * percent;
					// Only characters that are not running have their occupied spot moved in
					// PlayManager's used-position record; the pop and push pair transfers it from
					// the old position to the new one.
					if (!run.IsRunning)
					{
						PlayManager.Instance.PopUsingPos(run.MyLocation, curTarget.myPos);
						PlayManager.Instance.PushUsingPos(run.MyLocation, nextPos);
					}
					curTarget.myPos = nextPos;
					curTarget.tf.position = nextPos;
				}
				i++;
			}
		}
	}

	public void Set(int skillId, float range, string effectName)
	{
		_range = range;
		_rangePow = range * range;
		BaseSet(skillId);
		s_MyName = effectName;
	}

	public void Str_Inform(bool b, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// The range is shown times ten and rounded, so a range of 1.5 reads as 15.
		informStrSB.Append(string.Format(Localization.Get("@CS_BlockComeToMe"), Mathf.RoundToInt(_range * 10f)));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		// Five slots, one per Str_Inform parameter: false for b, then nulls for the four ref
		// arguments.
		informList.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[5] { false, null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(informList, out var _, out var informStrSB, out var paramObjs, out var paramTypes);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
}
