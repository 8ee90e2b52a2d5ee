/*
 * A monster skill that moves its character to a random position each time its HP fraction falls
 * through another fixed step. A coroutine checks every 0.25 seconds against 1 minus the step times
 * _teleportCount, and waits at least 2 seconds between jumps. Two effect objects made by MakeObj
 * mark the old and new positions. SaveAndLoad hooks destroy them before each save and rebuild them
 * after it, and Destroyed unhooks and deletes them.
 */
using TaldaNix;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public sealed class Mon_Teleport : D0_SkillBase
{
	private const float TELEPORT_COOLTIME = 2f;

	private MySecurityFloat _teleportPerHpPercent;

	private MySecurityInt _teleportCount;

	private GameObject[] _teleportObj;

	private float _lastTeleportTime;
	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		MakeObj();

		if (GameManager.Instance.isLoadingIngame)
		{
			PlayManager.Instance.loadCompAction += LoadComp;
			return;
		}
		LoadComp();

		// The save hooks are added only here, past the loading return.
		SaveAndLoad.Instance.preSaveAction += PreSave;
		SaveAndLoad.Instance.afterSaveAction += MakeObj;
	}

	private void MakeObj()
	{
		_teleportObj = new GameObject[2];
		for (int i = 0; i < _teleportObj.Length; i++)
		{
			// The objects are spawned far above the field at y 1000 and moved into place when
			// used. The prefab path comes from s_MyName, so Set must have run before Start.
			_teleportObj[i] = GameManager.Instance.LoadPrefab("Play/Effects/Prefabs/" + s_MyName, null, Vector3.up * 1000f, Vector3.one);
		}
	}

	private void PreSave()
	{
		for (int i = 0; i < _teleportObj.Length; i++)
		{
			Destroy(_teleportObj[i]);
		}
		_teleportObj = null;
	}

	private void LoadComp()
	{
		// An existing count is kept. Otherwise the thresholds start at the first step.
		if (_teleportCount == null)
		{
			_teleportCount = new MySecurityInt(1, MySecurity.MySecurityType.none);
		}
		if (this != null)
		{
			StartCoroutine(_CheckAndTeleport());
		}
	}

	private IEnumerator _CheckAndTeleport()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.25f);
			float limitPercent = 1 - _teleportPerHpPercent.Value * _teleportCount.Value;;
			if (_charac.hp.curHpPercent < limitPercent)
			{
				// A crossing inside the 2 second window is not lost, because the outer check
				// repeats every 0.25 seconds.
				if (Time.time - _lastTeleportTime >= TELEPORT_COOLTIME)
				{
					_lastTeleportTime = Time.time;

					// Several steps passed at once cost only one jump. With a 25 percent step and
					// HP at 0.40, the count goes from 1 to 3 and the limit from 0.75 to 0.25. The
					// next jump then waits for HP below 0.25.
					while (_charac.hp.curHpPercent < limitPercent)
					{
						_teleportCount.Value++;
						limitPercent = 1 - _teleportPerHpPercent.Value * _teleportCount.Value;;
					}

					_teleportObj[0].transform.position = _charac.myPos + Vector2.up * _charac.height * 0.5f;
					_teleportObj[0].SetActive(true);

					PlayManager.Instance.SetMonRandomPos(_charac.monRun);
					_charac.hp.ReleaseTargetMe();

					_teleportObj[1].transform.position = _charac.myPos + Vector2.up * _charac.height * 0.5f;
					_teleportObj[1].SetActive(true);
				}
			}
		}

	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
		if (SaveAndLoad.Instance != null)
		{
			SaveAndLoad.Instance.preSaveAction -= PreSave;
			SaveAndLoad.Instance.afterSaveAction -= MakeObj;
		}
		if (_teleportObj != null)
		{
			for (int i = 0; i < _teleportObj.Length; i++)
			{
				Singleton<ParallelManager>.Instance.DelObj(_teleportObj[i]);
			}
		}
        base.Destroyed(comp, isImmediate);
	}

	public void Set(int skillId, float teleportPerHpPercent, string particleName)
	{
		BaseSet(skillId, null);
		s_MyName = particleName;
		_teleportPerHpPercent = new MySecurityFloat(teleportPerHpPercent * 0.01f);
	}

	public void Str_Inform(int teleportPerHpPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_Teleport"), teleportPerHpPercent));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();
		infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[] { Mathf.RoundToInt(_teleportPerHpPercent.Value * 100f), null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
