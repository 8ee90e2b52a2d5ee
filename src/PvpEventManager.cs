/*
 * Runs PvP stage events. On start, and 0.7 seconds after ReMakeStory, it takes a pooled stone
 * monster, configures it from monster info entry 301, and places it at a fixed point with
 * Mon_AntiAirbone and Mon_AntiBlood attached. Quest events arrive through RecvGenQuest, which
 * decodes a three-digit quest index. That index either spawns one crystal or starts a coroutine
 * that spawns creeps one per frame. Random spawn positions all come from one generator obtained in
 * Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PvpEventManager : Singleton<PvpEventManager> {
	private const string s_Crystal = "mon_E_Crystal_Pvp";
	private const string s_Crip0 = "mon_E_Crip0_Pvp";

	private MyRan ranPosRan;

	void Awake() {
		_instance = this;

		// Fetched once and shared by the crystal and creep spawns, so every random position
		// advances the same generator.
		ranPosRan = RandomManager.GetRan();
	}

	// start
	void Start() {
		UpdateStory();
	}

	public void ReMakeStory() {
		StartCoroutine(_GenStory());
	}

	IEnumerator _GenStory() {
		// The delay runs on this object's coroutine, so the rebuild happens 0.7 seconds after
		// ReMakeStory is called.
		yield return new WaitForSeconds(0.7f);

		UpdateStory();
	}

	private void UpdateStory() {
		// Nothing is spawned when entry 301 is null.
		MonsterInform monInform = StageManager.Instance.monsterInform[301];
		if(monInform == null) {
			return;
		}

		ObjBase monster = BaseObjPoolManager.NoActivePopList("mon_Stone_Pvp");
		Character monCharacter = monster.GetComp<Character>("Character");

		monCharacter.id = monInform.monId;
		monCharacter.AttributeType = monInform.attribute;

		// The animation name comes through GetMonShapeId here, while the crystal and creeps index
		// s_CharacNames by quest index directly.
		int shapeId = StageManager.Instance.GetMonShapeId(monInform.monId);
		monCharacter.myAnimation.CharacName = GameManager.Instance.s_CharacNames[shapeId];
		
		// Height is scale times interpolateY. For example, scale 2 and interpolateY 10 give 20,
		// which sets both the character height and the hp gauge offset.
		float monHeight = monInform.scale * monInform.interpolateY;
		monCharacter.myShape.localScale = Vector3.one * monInform.scale;
		monCharacter.myShape.localPosition = Vector3.zero;
		monCharacter.mySize = 5.0f * monInform.scale;
		monCharacter.height = monHeight;
		monCharacter.myShadow.localPosition = Vector3.forward * 100;
		// The shadow sprite is set to a quarter of shadowScale on each axis.
		monCharacter.myShadowSprite.Scale = Vector3.one * monInform.shadowScale * 0.25f;

		Hp monHp = monCharacter.hp;
		monHp.hpGageObj.transform.localPosition = new Vector3(0, monHeight, -0.1f);
		monHp.HP = monInform.hp.Value;

		// pos is set before activation, and myPos is set only after SetActive(true), both to the
		// same point.
		monster.pos = new Vector3(-808, 4f, 0);
		
		// airboneBan
		Mon_AntiAirbone antiAirbone = monster.GetComponent<Mon_AntiAirbone>();
		// The component is reused if the pooled object already has one and added only when
		// missing, so repeated spawns do not stack duplicates.
		if(antiAirbone == null) {
			antiAirbone = monster.go.AddComponent<Mon_AntiAirbone>();
		}
		antiAirbone.Set(314);

		// bloodBan
		Mon_AntiBlood antiBlood = monster.GetComponent<Mon_AntiBlood>();
		if(antiBlood == null) {
			antiBlood = monster.go.AddComponent<Mon_AntiBlood>();
		}
		antiBlood.Set(317);

		monster.SetActive(true);
		monCharacter.myPos = new Vector2(-808, 4f);
	}

	// genQuest
	public void SendGenQuest(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref Byte curByte, ref int curCipher, int questIdx) {
		pvpSend.EncryptData(3, questIdx, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvGenQuest(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		// Three reads form the quest index. For example, 3, 9 and 9 give 399.
		int questIdx = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) 
						+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

		if(questIdx < 0) {
			return;
		}

		// Only 399 and 398 trigger a spawn. Any other index is ignored.
		switch(questIdx) {
			// darkCrystal
			case 399:
				CreateCrystal(questIdx, StageManager.Instance.monsterInform[questIdx]);
				break;

			// crip0
			case 398:
				// Unity reports a destroyed object as null, so the coroutine is not started on a
				// destroyed manager.
				if(this != null) {
					StartCoroutine(_GenerateCrips(questIdx, StageManager.Instance.monsterInform[questIdx]));
				}
				break;

			default:
				break;
		}
	}

	// darkCrystal
	private void CreateCrystal(int selectedQuest, MonsterInform monInform) {
		ObjBase monster = BaseObjPoolManager.NoActivePopList(s_Crystal);
		if(monster == null) {
			return;
		}

		Character monCharacter = monster.GetComp<Character>("Character");

		monCharacter.id = selectedQuest;
		monCharacter.AttributeType = monInform.attribute;
		monCharacter.myAnimation.CharacName = GameManager.Instance.s_CharacNames[selectedQuest];
		
		float monHeight = monInform.scale * monInform.interpolateY;
		monCharacter.myShape.localScale = Vector3.one * monInform.scale;
		monCharacter.myShape.localPosition = Vector3.zero;
		monCharacter.height = monHeight;
		monCharacter.myShadow.localPosition = Vector3.forward * 100;
		monCharacter.myShadow.localScale = Vector3.one * monInform.shadowScale;

		Hp monHp = monCharacter.hp;
		monHp.hpGageObj.transform.localPosition = new Vector3(0, monHeight, -100);
		// The crystal gets HP 1e9. Def becomes 25 plus four times the stage level, since the shift
		// by 2 multiplies by 4. For example, level 3 gives 37.
		monHp.HP = 1e+09f;
		monHp.Def = new MySecurityFloat(25f + (PlayManager.Instance.StageLevel.Value << 2));

		Vector3 monPos = (Vector3)PlayManager.Instance.GetRandomPos(ranPosRan, Location.pvp_normal);
		// The z coordinate takes the y value. For example, position (10, 20) becomes (10, 20, 20),
		// and myPos receives the same vector.
		monster.pos = monPos + Vector3.forward * monPos.y;
		Vector3 monPos3 = monPos;
		monPos3.z = monPos.y;
		monCharacter.myPos = monPos3;
		monster.SetActive(true);

		// airboneBan
		Mon_AntiAirbone antiAirbone = monster.GetComponent<Mon_AntiAirbone>();
		if(antiAirbone == null) {
			antiAirbone = monster.go.AddComponent<Mon_AntiAirbone>();
		}
		antiAirbone.Set(314);

		// bloodBan
		Mon_AntiBlood antiBlood = monster.GetComponent<Mon_AntiBlood>();
		if(antiBlood == null) {
			antiBlood = monster.go.AddComponent<Mon_AntiBlood>();
		}
		antiBlood.Set(317);

		// currorupt HpRegen
		Mon_ContinueDeBuff_S continueUpIns = monster.GetComponent<Mon_ContinueDeBuff_S>();
		if(continueUpIns == null) {
			continueUpIns = monster.go.AddComponent<Mon_ContinueDeBuff_S>();
		}
		// Mon_ContinueDeBuff_S is set with 307, DebuffType.hpRegen and 1e10.
		continueUpIns.Set(307, DebuffType.hpRegen, new MySecurityFloat(1e+10f));
	}

	// crip0
	IEnumerator _GenerateCrips(int questIdx, MonsterInform monInform) {
		// 스테이지의 몬스터 정보에서 데미지와 디펜스가 계산되도록 한다.
		MonsterInform stageMonInform = StageManager.Instance.monsterInform[(int)PlayManager.Instance.StageLevel.Value];
		if(stageMonInform == null) {
			stageMonInform = StageManager.Instance.monsterInform[1];
		}

		Character monCharacter;
		ObjBase monOb;
		float interpolateY;

		// The loop bound is re-read from GetQuestKillCount on every pass. When the pool is empty,
		// continue skips both that spawn and its frame wait, so fewer creeps can appear than the
		// count.
		for(int i=0; i<EventManager.Instance.GetQuestKillCount(questIdx); i++) {
			monCharacter = null;
			monOb = null;

			monOb = BaseObjPoolManager.NoActivePopList(s_Crip0);
			if(monOb == null) continue;
			monCharacter = monOb.GetComp<Character>("Character");

			monCharacter.id = questIdx;
			monCharacter.AttributeType = monInform.attribute;
			monCharacter.myAnimation.CharacName = GameManager.Instance.s_CharacNames[questIdx];

			interpolateY = monInform.scale * monInform.interpolateY;
			monCharacter.myShape.localScale = Vector3.one * monInform.scale;
			monCharacter.myShape.localPosition = Vector3.zero;
			monCharacter.height = interpolateY;
			monCharacter.myShadow.localScale = Vector3.one * monInform.shadowScale;

			// 몬스터의 hp. 
			Hp monHp = monCharacter.hp;
			monHp.hpGageObj.transform.localPosition = new Vector3(0, interpolateY, 0);
			// Creeps get half the stage entry's hp and def. For example, a stage hp of 200 gives
			// 100.
			monHp.HP = stageMonInform.hp.Value * 0.5f;
			monHp.Def.Value = stageMonInform.def.Value * 0.5f;

			// The same 2D point goes to myPos, pos and localPos[0], so z stays 0, unlike the
			// crystal.
			Vector2 pos = PlayManager.Instance.GetRandomPos(ranPosRan, Location.pvp_normal);
			MonsterRun monRun = monCharacter.monRun;
			monRun.RunSpeed = monInform.speed.Value;
			monCharacter.myPos = pos;
			monOb.pos = pos;
			monRun.localPos[0] = pos;
			monOb.SetActive(true);
			// Yields after each spawn, spreading the creeps one per frame.
			yield return null;
		}
	}
}
