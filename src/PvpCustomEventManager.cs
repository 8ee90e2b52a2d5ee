/*
 * Encodes and decodes custom PvP events. Each Send method appends its fields to the outgoing byte
 * list through EncryptData, passing a digit width, and the matching Recv method reads the same
 * fields in the same order, rebuilding each value from single GetNextNumber reads weighted by
 * place. The cursors curByte and curCipher on send, and byteP and inByteP on receive, are passed
 * by ref, so each field continues where the previous one stopped. Decoded indexes are checked
 * against the character or monster arrays. The event is then handed to a component on that
 * character or to a shop manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PvpCustomEventManager : Singleton<PvpCustomEventManager> {
	/// <summary>
	/// Registers this object as the shared instance in Awake, so other scripts can reach it through
	/// Instance by the time their Start runs.
	/// </summary>
	void Awake() {
		_instance = this;
	}

	// bornToAnother
	public void SendCUSTOM_BornToAnother(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int characIdx) {
		// Width 2 pairs with the two reads in RecvCUSTOM_BornToAnother.
		pvpSend.EncryptData(2, characIdx, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvCUSTOM_BornToAnother(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		// Two reads form one index as tens and units. For example, reads 1 and 2 give 10*1+2 = 12.
		int characIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

		// Only negative and too-large values are rejected here, so index 0 gets through this
		// check.
		if(characIdx < 0 || characIdx >= PvpCharacManager.Instance.pvpCharacArr.Length) {
			return;
		}

		Character characComp = PvpCharacManager.Instance.pvpCharacArr[characIdx];
		if(characComp == null) return;

		// Tries BornToAnother, then KillToChange, then EndureSell. Only the first of these found
		// on the character gets Change(true).
		BornToAnother bornIns = characComp.GetComponent<BornToAnother>();
		if(bornIns != null) {
			bornIns.Change(true);
		}
		else {
			KillToChange chaneIns = characComp.GetComponent<KillToChange>();
			if(chaneIns != null) {
				chaneIns.Change(true);
			}
			else {
				EndureSell endIns = characComp.GetComponent<EndureSell>();
				if(endIns != null) {
					endIns.Change(true);
				}
			}
		}
	}

	// makeBombClone
	public void SendCUSTOM_MakeBombClone(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int deskCharacIdx, int targetMonIdx, int monIdx, IntVector2 targetPos) {
		// Five two-digit fields. RecvCUSTOM_MakeBombClone reads them in exactly this order: desk
		// character, target monster, monster, x, then y.
		pvpSend.EncryptData(2, deskCharacIdx, ref byteList, ref curByte, ref curCipher);
		pvpSend.EncryptData(2, targetMonIdx, ref byteList, ref curByte, ref curCipher);
		pvpSend.EncryptData(2, monIdx, ref byteList, ref curByte, ref curCipher);
		pvpSend.EncryptData(2, targetPos.x, ref byteList, ref curByte, ref curCipher);
		pvpSend.EncryptData(2, targetPos.y, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvCUSTOM_MakeBombClone(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		int deskCharacIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		// A zero or negative desk index ends the read before the remaining fields are taken.
		if(deskCharacIdx <= 0) {
			return;
		}

		int targetMonIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		if(targetMonIdx <= 0) {
			return;
		}

		int monIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		int posX = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		int posY = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

		Character[] pvpMonArr = PvpMonsterManager.Instance.pvpMonArr;
		// monIdx is checked at both ends. targetMonIdx only needs the upper check, because zero or
		// below has already returned.
		if(monIdx < 0 || monIdx >= pvpMonArr.Length || targetMonIdx >= pvpMonArr.Length) {
			return;
		}
		if(deskCharacIdx >= PvpCharacManager.Instance.pvpCharacArr.Length) {
			return;
		}

		// The monster at monIdx is passed first and the one at targetMonIdx second, each returning
		// early when its slot is empty.
		Character curTargetMonComp = PvpMonsterManager.Instance.pvpMonArr[monIdx];
		if(curTargetMonComp == null) return;

		Character targetMonComp = PvpMonsterManager.Instance.pvpMonArr[targetMonIdx];
		if(targetMonComp == null) return;

		Character deskCharacComp = PvpCharacManager.Instance.pvpCharacArr[deskCharacIdx];
		if(deskCharacComp == null) return;

		MakeBombMonClone cloneIns = deskCharacComp.GetComponent<MakeBombMonClone>();
		if(cloneIns != null) {
			cloneIns.RecvCUSTOM_MakeBombClone(curTargetMonComp, targetMonComp, new IntVector2(posX, posY));
		}
	}

	// polymorph
	public void SendCUSTOM_Polymorph(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int deskCharacIdx, int[] targetIdxs) {
		pvpSend.EncryptData(2, deskCharacIdx, ref byteList, ref curByte, ref curCipher);
		// The count goes out before the targets, so the receiver knows how many two-digit fields
		// follow.
		pvpSend.EncryptData(2, targetIdxs.Length, ref byteList, ref curByte, ref curCipher);

		for(int i=0; i<targetIdxs.Length; i++) {
			pvpSend.EncryptData(2, targetIdxs[i], ref byteList, ref curByte, ref curCipher);
		}
	}

	public void RecvCUSTOM_Polymorph(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		int deskCharacIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		if(deskCharacIdx <= 0) {
			return;
		}

		// A zero count returns before any target is read.
		int targetsLength = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		if(targetsLength <= 0) {
			return;
		}

		int[] targetIdxs = new int[targetsLength];
		// All target indexes are read before the desk index is bounds-checked, so the cursor
		// passes the whole target list either way. The indexes go to Polymorph as read.
		for(int i=0; i<targetsLength; i++) {
			int curTargetIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
			targetIdxs[i] = curTargetIdx;
		}

		if(deskCharacIdx >= PvpCharacManager.Instance.pvpCharacArr.Length) {
			return;
		}

		Character deskCharacComp = PvpCharacManager.Instance.pvpCharacArr[deskCharacIdx];
		if(deskCharacComp == null) return;

		Polymorph polyIns = deskCharacComp.GetComponent<Polymorph>();
		if(polyIns != null) {
			polyIns.RecvCUSTOM_Polymorph(targetIdxs);
		}
	}

	// secretShop item
	public void SendCUSTOM_SecretShop_EquipItem(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int characIdx, int itemId) {
		pvpSend.EncryptData(2, characIdx, ref byteList, ref curByte, ref curCipher);
		// The item id uses width 3, read back as hundreds, tens and units.
		pvpSend.EncryptData(3, itemId, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvCUSTOM_SecretShop_EquipItem(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		int characIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		if(characIdx <= 0) {
			return;
		}

		// For example, reads 1, 0 and 5 give 100*1 + 10*0 + 5 = 105.
		int itemId = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) 
						+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		// characIdx goes to SecretShopManager without a check against the character array.
		SecretShopManager.Instance.RecvAddUsingItem(characIdx, itemId);

	}

	public void SendCUSTOM_SecretShop_DelItem(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int characIdx) {
		pvpSend.EncryptData(2, characIdx, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvCUSTOM_SecretShop_DelItem(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		int characIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		if(characIdx <= 0) {
			return;
		}

		SecretShopManager.Instance.RecvDelUsingItem(characIdx);
	}

	// luckShop item
	public void SendCUSTOM_LuckShop_GetItem(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int luckId, int val) {
		// Both luckId and val are three-digit fields, in this order.
		pvpSend.EncryptData(3, luckId, ref byteList, ref curByte, ref curCipher);
		pvpSend.EncryptData(3, val, ref byteList, ref curByte, ref curCipher);
	}

	public void RecvCUSTOM_LuckShop_GetItem(PvpHeader.PvpRecv pvpRecv, ref Byte[] bytes, ref int byteP, ref int inByteP) {
		int itemId = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) 
						+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		// A zero or negative id returns before the value field is read.
		if(itemId <= 0) {
			return;
		}
		int itemVal = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) 
						+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

		LuckShopManager.Instance.RecvAddHavingItem(itemId, itemVal);
	}
}
