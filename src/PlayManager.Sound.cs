/*
 * Builds skill description text by grouping InformData entries and invoking their methods through
 * reflection. It also loads the play-scene music and effect clips from asset bundles, plays them
 * through the audio_BG and audio_SE sources, reference-counts attack sound clips loaded from
 * Resources, maps character IDs to attack sound names, and applies evolve-stat bonuses to
 * artifacts and monsters. Most effect players add to _soundingCount. PlayBeHitSound and PlayBaseSE
 * skip playback while that count is above zero, so hit sounds do not pile onto other effects.
 * SoundAwake creates _audioCipDataDic, so it must run before GetAudioClip or CollectAudioClip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using UnityEngine;


using AssetBundles;

/// <summary>
/// プレイ中のステータス・ゲームステージのマネージャ
/// </summary>
public partial class PlayManager : ManagerBase
{
	#region スキルインフォ

	/// <summary>
	/// SumB2A runs over every entry first, then the entries are grouped by type. Only for Korean
	/// and Chinese are the grouped entries' methods invoked, in a fixed type order. The four
	/// accumulators are then unpacked into the out parameters, and the special-skill tag is
	/// optionally moved to the end.
	/// </summary>
	public void GetSkillInformStr(List<InformData> informDataList, out MySecurityInt valP, out StringBuilder informStrSB,
		out List<object> paramObjs, out List<Srlz_SkillInform.ParamType> paramTypes, int startValP = 0, bool isFixCondition = false)
	{
		object[] objs = {
			new MySecurityInt(startValP, MySecurity.MySecurityType.none),
			new StringBuilder(),
			new List<object>(),
            new List<Srlz_SkillInform.ParamType>()
		};

		// Entries of the same type keep their input order inside each list, and each loop below
		// runs them in that order.
		var typeDic = new Dictionary<SkillInformType, List<InformData>>();

		foreach (InformData informData in informDataList)
		{ //言語ごとの文字列の長さを求め、パラメータを抜き出す
			// The entry's param array is passed by ref, so the later InvokeMember calls receive
			// whatever SumB2A left in it.
			SumB2A(ref informData.param, ref objs);

			if (typeDic.ContainsKey(informData.skillInformType))
			{
				typeDic[informData.skillInformType].Add(informData);
			} else {
				typeDic.Add(informData.skillInformType, new List<InformData> { informData });
			}
		}

		List<InformData> typeList;
		// NonPublic and Static are included so an entry can name a private or static method. For a
		// static method, targetObj can be null.
		BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.GetField | BindingFlags.GetProperty;

		// Only these two languages invoke the grouped methods. In every other language the outputs
		// are exactly what SumB2A accumulated.
		switch (Localization.language) {

		case "Korean":
		case "Chinese":

			if (typeDic.TryGetValue(SkillInformType.FireConditionA, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++) {
					// The order of these blocks, not the order of informDataList, decides which
					// types' methods run first. Types outside these seven are grouped but never
					// invoked.
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}

			if (typeDic.TryGetValue(SkillInformType.FireConditionB, out typeList)) {
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}

			if (typeDic.TryGetValue(SkillInformType.ToTarget, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}

			if (typeDic.TryGetValue(SkillInformType.DurationTime, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}
			if (typeDic.TryGetValue(SkillInformType.InformA, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}
			if (typeDic.TryGetValue(SkillInformType.InformB, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}
			if (typeDic.TryGetValue(SkillInformType.Etc, out typeList))
			{
				for (int i = 0; i < typeList.Count; i++)
				{
					typeList[i].targetType.InvokeMember(typeList[i].methodName, bindingFlags, null, typeList[i].targetObj, typeList[i].param);
				}
			}

			break;
		
		//日本語、英数字の場合
		default:
			break;
		}

		valP = objs[0] as MySecurityInt;
		informStrSB = objs[1] as StringBuilder;
		paramObjs = objs[2] as List<object>;
		paramTypes = objs[3] as List<Srlz_SkillInform.ParamType>;

		// Every occurrence of the localized special-skill text is removed, and one copy is
		// appended in a red color tag. For example "Fire X" with X as that text becomes "Fire
		// [ff0000]X[-]". The tag is appended even if the text never appeared.
		if (isFixCondition) {
			string specialSkill = Localization.Get("@(SpecialSkill)");

			informStrSB.Replace(specialSkill, string.Empty);
			informStrSB.Append(" [ff0000]");
			informStrSB.Append(specialSkill);
			informStrSB.Append("[-]");
		}
	}
	#endregion

	#region バフエフェクトインスタンス化

	/// <summary>
	/// バフエフェクトインスタンス化
	/// </summary>
	public void InstantiateBuff(string buffName) {
		// Uses the shared buffPrefabPath, so every buff name is pre-made from the same prefab
		// location.
		BaseObjPoolManager.PreMakeObj(buffPrefabPath, buffName, null, 9999);
	}

	#endregion


	/// <summary>
	/// Does nothing but reset the clip cache outside the Play scene. Each load sets its field only
	/// in its callback, so those clips stay null until their callback runs.
	/// </summary>
	private void SoundAwake() {
		if (TaldaNix.TaldaNixManager.IsScene("Play")) {
			// Integer Random.Range excludes the upper bound, so i is 0 to 3. The same i picks both
			// tracks, for example 2 loads soundPlay_bgm2 and soundPlay_bgmBoss2.
			int i = UnityEngine.Random.Range (0, 4);
			AssetBundleManager.LoadAsset("soundPlay_bgm" + i, (AudioClip clip) =>
					{
						bgm = clip;
						if (audio_BG != null) {
							audio_BG.clip = bgm;
						}
						// Background playback starts only once the normal BGM clip has arrived,
						// and the effect source is enabled at the same moment.
						SoundStart();
					}
			);

			AssetBundleManager.LoadAsset("soundPlay_bgmBoss" + i, (AudioClip clip) =>
					{
						bgmBoss = clip;
					}
			);

			AssetBundleManager.LoadAsset("soundPlay_score", (AudioClip clip) =>
					{
						scoreSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_die", (AudioClip clip) =>
					{
						dieSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_monCry", (AudioClip clip) =>
					{
						bossSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_click", (AudioClip clip) =>
					{
						clickSE = clip;
					}
			);
			// composeSE and missionClearSE are both loaded from soundPlay_missionClear.
			AssetBundleManager.LoadAsset("soundPlay_missionClear", (AudioClip clip) =>
					{
						composeSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_genDoppel", (AudioClip clip) =>
					{
						genSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_percentSuccess", (AudioClip clip) =>
					{
						percentSuccessSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_percentFail", (AudioClip clip) =>
					{
						percentFailSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_missionClear", (AudioClip clip) =>
					{
						missionClearSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_missionFail", (AudioClip clip) =>
					{
						missionFailSE = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_getRewards", (AudioClip clip) =>
					{
						getRewardsSE = clip;
					}
			);

			// The array is allocated before the loads are started, so their callbacks can write
			// into indexes 0 and 1. Only index 0 is played in this file.
			beHitSEs = new AudioClip[2];
			AssetBundleManager.LoadAsset("soundPlay_beHit0", (AudioClip clip) =>
					{
						beHitSEs[0] = clip;
					}
			);
			AssetBundleManager.LoadAsset("soundPlay_beHit1", (AudioClip clip) =>
					{
						beHitSEs[1] = clip;
					}
			);
		}
		// Runs in every scene and replaces any existing cache, discarding its counts.
		_audioCipDataDic = new Dictionary<string, SoundData>();

	}

	private void SoundStart() {
		if(audio_BG != null) {
			audio_BG.Play();
		}
		if (audio_SE != null) {
			audio_SE.enabled = true;
		}
	}

	public void PlayBGM() {
		if (audio_BG == null) {
			return;
		}

		audio_BG.clip = bgm;
		// BossSound plays the boss cry on the effect source every time the normal BGM restarts.
		BossSound();
		audio_BG.Play();
	}

	public void PlayBGMBoss() {
		// Unlike PlayBGM, this has no null check on audio_BG.
		audio_BG.clip = bgmBoss;
		BossSound();
		audio_BG.Play();
	}

	public void ChangeBGM(AudioClip ac) {
		StartCoroutine(_ChangeBGM(ac));
	}

	/// <summary>
	/// Fades out over 60 frames, swaps the clip, then fades back in over 60 frames. The volume is
	/// kept in a local instead of being re-read from audio_BG, so the fade-in ends where it
	/// started. For example, 1.0 drops by 60 × 0.0166 to about 0.004, then climbs back to about
	/// 1.0.
	/// </summary>
	private IEnumerator _ChangeBGM(AudioClip ac) {
		float volume = audio_BG.volume;
		for (int i = 0; i < 60; i++) 
		{
			yield return null;
			volume -= 0.0166f;
			audio_BG.volume = volume;
		}

		audio_BG.clip = ac;
		audio_BG.Play();

		for (int i = 0; i < 60; i++) 
		{
			yield return null;
			volume += 0.0166f;
			audio_BG.volume = volume;
		}
	}

	public void PlayDieSound(Location location) {
		// Effects tied to a location play only when it matches this manager's _location.
		if (location != _location) {
			return;
		}
		if (audio_SE != null) {
			audio_SE.PlayOneShot(dieSE);
			_soundingCount += 2;
		}
	}

	public void PlayMissionSound(bool isClear) {
		if (audio_SE == null) {
			return;
		}
		if (isClear) {
			audio_SE.PlayOneShot(missionClearSE);
		} else {
			audio_SE.PlayOneShot(missionFailSE);
		}
		_soundingCount += 2;
	}

	public void PlayPercentSound(bool isClear) {
		if (audio_SE == null) {
			return;
		}
		if (isClear) {
			audio_SE.PlayOneShot(percentSuccessSE);
		} else {
			audio_SE.PlayOneShot(percentFailSE);
		}
		_soundingCount += 2;
	}

	public void PlayGenSound() {
		if (audio_SE != null) {
			audio_SE.PlayOneShot(genSE);
			_soundingCount += 2;
		}
	}

	public void PlayComposeSound() {
		if (audio_SE != null) {
			audio_SE.PlayOneShot(composeSE);
			_soundingCount += 2;
		}
	}

	public void PlayClickSound() {
		if (audio_SE != null) {
			audio_SE.PlayOneShot(clickSE);
			_soundingCount += 2;
		}
	}

	public void PlayBeHitSound(Location location) {
		// A hit sound is dropped while any earlier effect still holds _soundingCount. When it does
		// play, it adds 4, more than the 2 added by the other effect players.
		if (_soundingCount > 0 || location != _location) {
			return;
		}
		if (audio_SE != null) {
			audio_SE.PlayOneShot(beHitSEs[0]);
			_soundingCount += 4;
		}
	}

	public void BossSound() {
		if (audio_SE != null) {
			audio_SE.PlayOneShot(bossSE);
			audio_SE.PlayOneShot(bossSE);
		}
	}

	/// <summary>
	/// With Location.all every check is bypassed, including the _soundingCount gate and the
	/// audio_SE null check. For any other location all three conditions must pass. A null clip
	/// falls back to beHitSEs[0].
	/// </summary>
	public void PlayBaseSE(AudioClip ac, Location location) {
		if (location != Location.all) {
			if (audio_SE == null || _soundingCount > 0 || location != _location) {
				return;
			}
		}

		if (ac != null) {
			audio_SE.PlayOneShot(ac);
		} else {
			audio_SE.PlayOneShot(beHitSEs[0]);
		}
		_soundingCount += 4;
	}

	public void PlaySE(AudioClip ac, Location location) {
		// Unlike PlayBaseSE, this ignores _soundingCount but still adds 4 to it.
		if (location != _location) {
			return;
		}
		if (audio_SE != null) {
			audio_SE.PlayOneShot(ac);
			_soundingCount += 4;
		}
	}

	/// <summary>
	/// Cached clips are shared and reference-counted. A cache miss loads from Resources and stores
	/// the clip with count 1 whatever isIncCount is. For example, two gets of "gun" leave count 2,
	/// and two CollectAudioClip("gun") calls remove the entry. A failed load caches null.
	/// </summary>
	public void GetAudioClip(ref AudioClip ac, string clipName, bool isIncCount = true) {
		if (clipName == null) {
			ac = null;
			return;
		}
		SoundData sd = null;
		if (_audioCipDataDic.TryGetValue(clipName, out sd)) {
			ac = sd.ac;
			if(isIncCount){
				sd.count ++;
			}
		} else {
			AudioClip ac2 = Resources.Load("Play/atkSounds/soundPlay_" + clipName) as AudioClip;
			_audioCipDataDic.Add(clipName, new SoundData(ac2, 1));
			ac = ac2;
		}
	}

	/// <summary>
	/// Releases one reference taken by GetAudioClip. Names that were never requested are ignored.
	/// At zero or below, the clip reference is dropped and the entry removed, so the next
	/// GetAudioClip loads it again.
	/// </summary>
	public void CollectAudioClip(string clipName) {
		if (clipName == null) {
			return;
		}

		SoundData sd = null;
		if (_audioCipDataDic.TryGetValue(clipName, out sd)) {
			sd.count --;
			if (sd.count <= 0) {
				sd.ac = null;
				_audioCipDataDic.Remove(clipName);
			}
        }
	}

	/// <summary>
	/// Returns the name suffix that GetAudioClip appends to "Play/atkSounds/soundPlay_". ID 198 and
	/// any unlisted ID give null, which GetAudioClip turns into a null clip and CollectAudioClip
	/// ignores.
	/// </summary>
	public string GetCharacAtkAudioClipName(int characId) {
		switch (characId) {
		case 10:
		case 22:
		case 50:
		case 57:
		case 113:
		case 141:
		case 194:
			return "cut_Sharp1";
		case 11:
		case 23:
		case 71:
		case 100:
		case 101:
			return "cut_Blunt0";
		case 14:
		case 21:
		case 59:
		case 70:
		case 73:
		case 99:
			return "hit_Blunt1";
		case 15:
			return "shoot_Rhythm";
		case 16:
		case 61:
		case 114:
		case 140:
		case 307:
			return "light_S0";
		case 17:
			return "hit_Smoke0";
		case 18:
		case 19:
		case 302:
			return "cut_Small0";
		case 20:
			return "etc0";
		case 51:
		case 297:
			return "explosion0";
		case 52:
		case 131:
		case 138:
			return "cut_Blunt1";
		case 53:
		case 109:
		case 127:
		case 215:
			return "shoot_Spin1";
		case 54:
		case 72:
		case 122:
		case 129:
		case 204:
		case 231:
			return "shoot_Obj0";
		case 55:
		case 65:
		case 120:
			return "hit_Scretch";
		case 56:
		case 108:
		case 132:
		case 133:
			return "gun";
		case 58:
		case 74:
		case 111:
			return "poke0";
		case 60:
		case 104:
		case 130:
		case 296:
			return "cut_Sharp0";
		case 63:
			return "shoot_Poison";
		case 64:
		case 115:
		case 121:
		case 389:
			return "magic_S0";
		case 66:
			return "doubleCut_Sharp0";
		case 67:
		case 205:
		case 213:
		case 304:
			return "magic_S3";
		case 68:
		case 306:
			return "hit_Hammer0";
		case 69:
		case 136:
		case 298:
			return "hit_Tentacle0";
		case 102:
		case 203:
		case 292:
		case 300:
		case 309:
			return "cut_BluntSword0";
		case 103:
		case 110:
			return "doublePoke0";
		case 105:
		case 106:
		case 107:
		case 201:
		case 221:
			return "shoot_Obj1";
		case 112:
		case 199:
		case 222:
			return "doublePunch0";
		case 116:
		case 224:
			return "shoot_Spin0";
		case 117:
			return "doubleCut_Sharp0";
		case 118:
		case 212:
		case 228:
		case 229:
		case 308:
			return "magic_S2";
		case 119:
		case 200:
			return "cut_Demon0";
		case 123:
		case 384:
			return "shoot_Laser";
		case 62:
		case 124:
		case 135:
		case 137:
		case 139:
		case 195:
		case 219:
		case 299:
		case 305:
			return "shoot_Fire0";
		case 125:
		case 202:
		case 210:
		case 294:
			return "hit_Sharp2";
		case 126:
		case 216:
		case 217:
			return "shoot_Wind1";
		case 134:
		case 214:
		case 227:
		case 291:
			return "hit_Whip0";
		case 197:
			return "release_Energy";
		case 198:
			return null;
		case 206:
		case 218:
		case 223:
		case 232:
			return "gun_Gatling";
		case 207:
		case 293:
			return "hit_Sharp1";
		case 208:
		case 225:
		case 295:
			return "hit_Sharp0";
		case 209:
		case 226:
			return "hit_Blunt0";
		case 211:
		case 303:
		case 388:
			return "light_S1";
		case 220:
			return "shoot_Water2";
		case 230:
			return "magic_S1";
		case 301:
			return "magic_M14";
		default:
			return null;
		}
	}

	/// <summary>
	/// CCCスクロール表示禁止フラグ.トーナメントスタート用
	/// </summary>
	public bool IsBlockCCCScroll {get; set;}

	public bool IsShowingCCC {get; set;}

	/// <summary>
	/// The additions are cumulative, so calling this twice applies each bonus twice. Artifacts use
	/// EvolveStats index 1, boss and event monsters index 2, regular monsters index 3, and the item
	/// gamble bonus index 4.
	/// </summary>
	private void SetEvolveDatas ()
	{
		//artifacts
		for (int i = 0; i < 3; i++) {
			if (artifacts [i] != null) {
				ArtifactSkillBase artifactBase = artifacts [i].GetComponent<ArtifactSkillBase> ();

				// Cuts cooldown by a percentage, rounded to whole frames. For example, 300 frames
				// with a stat of 10 becomes 300 − round(30) = 270.
				artifactBase.cooltimeFrame -= Mathf.RoundToInt (artifactBase.cooltimeFrame * PlayerData.Instance.EvolveStats (500, 1) * 0.01f);
			}
		}

		//ボスキャラ
		foreach (Character c in MonsterManager.Instance.allBossMonsterList) {
			// The percentage becomes a fraction, for example 5 adds 0.05, and the same amount goes
			// to both the physical and the magical damage modifier.
			c.hp.AddPhysicalDamagePercent += PlayerData.Instance.EvolveStats (500, 2) * 0.01f;
			c.hp.AddMagicalDamagePercent += PlayerData.Instance.EvolveStats (500, 2) * 0.01f;
		}

		//イベントキャラ
		foreach (Character c in MonsterManager.Instance.allEventMonsterList) {
			c.hp.AddPhysicalDamagePercent += PlayerData.Instance.EvolveStats (500, 2) * 0.01f;
			c.hp.AddMagicalDamagePercent += PlayerData.Instance.EvolveStats (500, 2) * 0.01f;
		}

		//雑魚キャラ
		foreach (Character c in MonsterManager.Instance.allMonsterList) {
			c.hp.AddPhysicalDamagePercent += PlayerData.Instance.EvolveStats (500, 3) * 0.01f;
			c.hp.AddMagicalDamagePercent += PlayerData.Instance.EvolveStats (500, 3) * 0.01f;
		}

		//アイテムボーナス
		item_gambleBonusPercent += Mathf.RoundToInt (PlayerData.Instance.EvolveStats (500, 4));

	}

	/// <summary>
	/// Destroys the object held in _instance and clears _instance and showLoading, then runs
	/// DelOnlyPlaySceneFixedUpdate.
	/// </summary>
	private void OnDestroy ()
	{
        UnityEngine.Object.Destroy(_instance);
        _instance = null;
        showLoading = null;
		DelOnlyPlaySceneFixedUpdate();
	}
}
