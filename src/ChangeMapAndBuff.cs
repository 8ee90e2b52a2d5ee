/*
 * A skill that, when it starts in a play scene, applies its buff, halves the mana generation frame
 * value when _isPvp is false and shakes the camera. Outside PvP it also cross-fades the background
 * texture to one loaded by name. GiveBuff gives class 5 characters a percentAtkPower buff lasting
 * 99999999 frames and removes it from everyone else. Destroyed reverses the mana change and strips
 * the buff by _buffPId, while OnDestroy restores the old background texture and shader.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;

public sealed class ChangeMapAndBuff : D1_BufSkillBase
{
	private string _mapName;

	private Texture _preTex;

	private Material _changedMat;

	private void Start()
	{
		InitStart();
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			SetBuff();
			if (!_isPvp)
			{
				// A right shift halves the value and drops any odd bit. For example, 7 becomes 3,
				// and the left shift in Destroyed then gives 6.
				ManaManager.Instance.GenManaFrame >>= 1;
			}
			StartCoroutine(_ShakeCam());
			if (!DefineManager.IsPvp)
			{
				ChangeMap();
			}
		}
	}

	private void OnDestroy()
	{
		// Restores only when a fade has started and has captured the material and its old texture.
		if (DefineManager.IsPvp || !(_preTex != null) || !(_changedMat != null))
		{
			return;
		}
		_changedMat.shader = Resources.Load("Shaders/NoAlphaBlend(NoColor)") as Shader;
		_changedMat.mainTexture = _preTex;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			if (!_isPvp)
			{
				ManaManager.Instance.GenManaFrame <<= 1;
			}
			// Removes the buff from every tracked character, then drops any gives for it still
			// queued in BuffCollectManager.
			if (_characList != null)
			{
				for (int i = 0; i < _characList.Count; i++)
				{
					_characList[i].DirectDelBuff(_buffPId);
				}
			}
			Singleton<BuffCollectManager>.Instance.DelBufInList(_buffPId);
			UpdateBuff();
		}
		base.Destroyed(comp, isImmediate);
	}

	private void ChangeMap()
	{
		// Stage 10 keeps its background.
		if (PlayManager.Instance.stageId.Value != 10)
		{
			AssetBundles.AssetBundleManager.LoadAsset(_mapName, delegate(Texture2D newTex)
			{
                // The load finishes through a callback, and a null texture leaves the map
                // unchanged.
                if (newTex != null)
				{
					StartCoroutine(_ChangeMap(newTex));
				}
			});
		}
	}

	private IEnumerator _ChangeMap(Texture2D newTex)
	{
		Material mat = PlayManager.Instance.mainBgComp.bgMat;
		if (mat != null)
		{
			_changedMat = mat;
			_preTex = mat.mainTexture;
			// The switch shader blends _MainTex and _DstTex by _Value.
			mat.shader = Resources.Load("Shaders/AlphaBlend(Switch)") as Shader;
			mat.SetTexture("_MainTex", _preTex);
			mat.SetTexture("_DstTex", newTex);
			mat.SetFloat("_Value", 1f);
			mat.mainTexture = newTex;
			// Steps _Value from 0.995 down to 0 in steps of 0.005, one per fixed update, so the
			// fade takes 200 fixed steps. The first four steps reassign _MainTex to the old
			// texture.
			for (int i = 199; i >= 0; i--)
			{
				if (i > 195)
				{
					mat.SetTexture("_MainTex", _preTex);
				}
				mat.SetFloat("_Value", (float)i * 0.005f);
				yield return new WaitForFixedUpdate();
			}
			mat.shader = Resources.Load("Shaders/NoAlphaBlend(NoColor)") as Shader;
			mat.mainTexture = newTex;
		}
	}

	private IEnumerator _ShakeCam()
	{
		yield return new WaitForSeconds(0.25f);

		// Each of the 10 rounds moves the size and x position by -5, +10, -10, +10 and -5 steps of
		// 0.065. That swings them by ±0.325 and sums to zero, so the camera ends where it began
		// apart from float rounding.
		float shakePower = 0.065f;
		int repleatCnt = 10;
		Camera cam = PlayManager.Instance.MainCam;
		for (int j = 0; j < repleatCnt; j++)
		{
			for (int i = 0; i < 5; i++)
			{
				yield return new WaitForFixedUpdate();
				cam.orthographicSize -= shakePower;
				cam.transform.position -= Vector3.right * shakePower;
			}
			for (int i = 0; i < 5; i++)
			{
				yield return new WaitForFixedUpdate();
				cam.orthographicSize += shakePower * 2f;
				cam.transform.position += Vector3.right * shakePower * 2f;
			}
			for (int i = 0; i < 5; i++)
			{
				yield return new WaitForFixedUpdate();
				cam.orthographicSize -= shakePower * 2f;
				cam.transform.position -= Vector3.right * shakePower * 2f;
			}
			for (int i = 0; i < 5; i++)
			{
				yield return new WaitForFixedUpdate();
				cam.orthographicSize += shakePower * 2f;
				cam.transform.position += Vector3.right * shakePower * 2f;
			}
			for (int i = 0; i < 5; i++)
			{
				yield return new WaitForFixedUpdate();
				cam.orthographicSize -= shakePower;
				cam.transform.position -= Vector3.right * shakePower;
			}
		}
	}

	public override void GiveBuff(Character charac)
	{
		// Class 5 characters get the buff. Others lose any buff with this pId and are queued for a
		// refresh only when something was actually removed.
		if (charac.classType == 5)
		{
			Singleton<BuffCollectManager>.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, _buffLevel, _skillId, _buffPId);
		}
		else if (charac.DelBuff(_buffPId))
		{
			Singleton<BuffCollectManager>.Instance.UpdateBuff(charac);
		}
	}

	public void Set(int skillId, string mapName, MySecurityInt classType, MySecurityFloat buffPercent)
	{
		// Stores the map name and buff level; the description has no format parameters.
		BaseSet(skillId, null, 5);
		_mapName = mapName;
		_buffLevel = buffPercent;
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_ChangeMapAndBuff"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
