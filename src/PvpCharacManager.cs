/*
 * Mirrors the opponent's characters in PvP. Each Send method appends one action's fields to an
 * outgoing bit stream as decimal digits through PvpSend.EncryptData. The matching Recv method
 * reads the same fields back with PvpRecv.GetNextNumber and applies them to characters in
 * pvpCharacArr. Field order and digit counts in each Send must match its Recv exactly, because all
 * reads share one cursor (byteP, inByteP) and a mismatch shifts every later field. Receivers drop
 * the message on a negative field, an index outside the array or data table, or an empty slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpCharacManager : Singleton<PvpCharacManager>
{
    /// <summary>
    /// Name of the spawn effect: Awake loads its prefab from Play/Particles, and RecvPopCharac
    /// shows it under this name.
    /// </summary>
    const string s_GenEffect = "genEffect_Pvp";

    public System.Action<Character> buffAction;

    public List<Character> pvpCharacList;
    public Character[] pvpCharacArr;

    int _characIdPointer;

    ObjBase _showLevelUpOb;

    void Awake()
    {
        _instance = this;

        _characIdPointer = 1;

        pvpCharacList = new List<Character>();
        // Character indexes travel as two decimal digits (0 to 99), which fits these 100 slots.
        pvpCharacArr = new Character[100];
        // Creates five pooled copies of the spawn effect from its Resources prefab.
        for (int i = 0; i < 5; i++)
        {
            BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/" + s_GenEffect) as GameObject, 9999);
        }

        // A single shared level-up effect is loaded and hidden. RecvComposeCharac later moves,
        // scales and shows it, looking up the SortingOrder component by the key registered here.
        _showLevelUpOb = GameManager.Instance.LoadPrefab("Play/Effects/LevelUp/Prefabs/ShowLevelUp", null, Vector3.zero, Vector3.one).GetComponent<ObjBase>();
        _showLevelUpOb.AddComp<SortingOrder>("SortingOrder", _showLevelUpOb.GetComponent<SortingOrder>());
        _showLevelUpOb.go.SetActive(false);
    }
    


    // Compose
    public void SendComposeCharac(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int targetId)
    {
        // Sends two digits for the slot index and three for the new character id, read back in
        // that order by RecvComposeCharac. EncryptData keeps only the requested number of low
        // digits.
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(3, targetId, ref byteList, ref curByte, ref curCipher);

        PvpPlayManager.Instance.showWaveInformItem.SummonNewCharac(true, true, targetId, 0);
    }

    public void RecvComposeCharac(int sentTimerFrame, PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        // Each field is rebuilt from single digits: digits 4 and 7 give index 47. GetNextNumber
        // returns negative codes on failure, and a negative combined value drops the message.
        int idx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idx < 0)
        {
            return;
        }

        int targetId = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (targetId < 0)
        {
            return;
        }

        Character[] characArr = Singleton<PvpCharacManager>.Instance.pvpCharacArr;
        // The slot must exist and be filled, and the id must index PlayManager's characterInform,
        // before anything is changed.
        if (idx >= characArr.Length || characArr[idx] == null)
        {
            return;
        }
        if (!IsInRange(PlayManager.Instance.characterInform, targetId))
        {
            return;
        }

        Character character = characArr[idx];
        CharacterInform characterInform = PlayManager.Instance.characterInform[targetId];

        if (PlayManager.Instance != null)
        {
            // The character is cleaned up in PlayManager before ReInitStat rebuilds it as the
            // composed id.
            PlayManager.Instance.MakeCleanCharacter(character);
        }

        character.ReInitStat(targetId, characterInform, true, false);
        PlayManager.Instance.PlayComposeSound();
        // The effect is drawn 5 orders below the character and grows with grade; grade 3 gives
        // scale 0.8.
        _showLevelUpOb.GetComp<SortingOrder>("SortingOrder").SetSortingOrder(character.myAnimation.SortingOrder - 5);
        _showLevelUpOb.tf.localScale = Vector3.one * (0.5f + 0.1f * character.grade);
        _showLevelUpOb.tf.position = character.myPos;
        _showLevelUpOb.go.SetActive(true);

        // The sending side calls this with true and frame 0; the receiver passes false and the
        // sender's timer frame.
        PvpPlayManager.Instance.showWaveInformItem.SummonNewCharac(false, true, targetId, sentTimerFrame);
    }

    // Pop
    public void SendPopCharac(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int id, Location location, IntVector2 idxPos)
    {
        // Field layout is index 2 digits, id 3, location 1, grid x 2 and grid y 2, matching the
        // reads in RecvPopCharac.
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(3, id, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(1, (int)location, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(2, idxPos.x, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(2, idxPos.y, ref byteList, ref curByte, ref curCipher);

        PvpPlayManager.Instance.showWaveInformItem.SummonNewCharac(true, false, id, 0);
    }

    public void RecvPopCharac(int sentTimerFrame, PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int idx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idx < 0)
        {
            return;
        }

        int id = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (id < 0)
        {
            return;
        }

        int locationVal = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (locationVal < 0)
        {
            return;
        }
        // The received digit is shifted by 3 before the cast, so a sent 1 becomes Location value
        // 4. RecvMoveOrder applies the same offset.
        locationVal += 3;
        Location location = (Location)locationVal;

        int idxPX = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idxPX < 0)
        {
            return;
        }
        int idxPY = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idxPY < 0)
        {
            return;
        }

        ObjBase characOb = GetPvpCharac(idx);
        if (characOb == null)
            return;

        // Pop ids are checked against GameManager's characterInform, whereas compose ids are
        // checked against PlayManager's.
        if (!IsInRange(GameManager.Instance.characterInform, id))
            return;

        Character character = characOb.GetComp<Character>("Character");
        character.id = id;
        character.run.MyLocation = location;

        // The grid index becomes a world position for the received location. Sorting order is -y *
        // 10 rounded, so y = 1.2 gives -12 and lower characters get higher orders.
        Vector2 targetPos = PlayManager.Instance.GetPosFromIdx(location, new IntVector2(idxPX, idxPY));

        character.myAnimation.SortingOrder = Mathf.RoundToInt(-targetPos.y * 10f);

        character.ReInitStat(id, GameManager.Instance.characterInform[id], true, false);
        character.run.TargetPos = targetPos;

        // Character position, run target and transform all get the same point before the object is
        // activated.
        character.myPos = targetPos;
        p_TfManager.Instance.Pos(characOb.tf, targetPos);
        characOb.go.SetActive(true);

        character.myAnimation.SortingOrder = Mathf.RoundToInt(-targetPos.y * 10f);

        PlayManager.Instance.ShowGenEffect(s_GenEffect, id, targetPos);
        

        PvpPlayManager.Instance.showWaveInformItem.SummonNewCharac(false, false, id, sentTimerFrame);
    }

    public void SendMoveOrder(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int location, IntVector2 idxPos)
    {
        // Layout is index 2 digits, location 1, grid x 2 and grid y 2. Unlike SendPopCharac, the
        // caller passes the location as an int.
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(1, location, ref byteList, ref curByte, ref curCipher);

        pvpSend.EncryptData(2, idxPos.x, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(2, idxPos.y, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvMoveOrder(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int idx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idx < 0)
        {
            return;
        }

        int loc = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (loc < 0)
        {
            return;
        }

        int ixp = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (ixp < 0)
        {
            return;
        }
        int ixy = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (ixy < 0)
        {
            return;
        }

        Character character = GetPvpCharac(idx);
        if (character == null)
        {
            return;
        }

        // Uses the same +3 location offset as RecvPopCharac; only the location and target position
        // change here.
        Location location = (Location)(loc + 3);
        character.run.MyLocation = location;
        character.run.TargetPos = PlayManager.Instance.GetPosFromIdx(location, new IntVector2(ixp, ixy));
    }

    public void SendTeleport(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int teleportType)
    {
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        // Only the lowest decimal digit of teleportType is sent.
        pvpSend.EncryptData(1, teleportType, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvTeleport(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int idx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idx < 0)
        {
            return;
        }

        int teleportType = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (teleportType < 0)
        {
            return;
        }

        PortalType portalType = (PortalType)teleportType;
        // The sender's main/inventory portal types are swapped for their Pvp counterparts; any
        // other type is used as received.
        switch (portalType)
        {
            case PortalType.Main_2_Inven:
                portalType = PortalType.PvpMain_2_PvpInven;
                break;
            case PortalType.Inven_2_Main:
                portalType = PortalType.PvpInven_2_PvpMain;
                break;
        }
        Character character = GetPvpCharac(idx);
        if (character == null)
        {
            return;
        }
        PlayManager.Instance.SendToPortal(portalType, character);
    }

    public void SendSell(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx)
    {
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);

        // The id is read from the local slot, so idx must hold a character when this is called.
        PvpPlayManager.Instance.showWaveInformItem.DelCharac(true, pvpCharacArr[idx].id);
    }

    public void RecvSell(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int idx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (idx < 0)
        {
            return;
        }

        Character character = GetPvpCharac(idx);
        if (character == null)
        {
            return;
        }

        // The wave information item is told about the removal before Sell runs.
        PvpPlayManager.Instance.showWaveInformItem.DelCharac(false, character.id);
        character.Sell(true);
    }

    // LevelUp
    public void SendClassLevelUp(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int level)
    {
        // The value passed as idx here is read by RecvClassLevelUp as the class type.
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(3, level, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvClassLevelUp(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int classType = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (classType < 0)
        {
            return;
        }

        int level = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

        if (level < 0 || !IsInRange(PvpPlayManager.Instance.classLevel, classType))
        {
            return;
        }

        // The new level is stored for the class, then every listed character of that class shows
        // the level-up and refreshes its data.
        PvpPlayManager.Instance.classLevel[classType] = level;
        for (int i = 0; i < pvpCharacList.Count; i++)
        {
            if (pvpCharacList[i].classType == classType)
            {
                pvpCharacList[i].ShowLevelUpAndUpdateData();
            }
        }
    }

    public void SendGradeLevelUp(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int idx, int level)
    {
        pvpSend.EncryptData(2, idx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(3, level, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvGradeLevelUp(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int grade = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (grade < 0)
        {
            return;
        }

        int level = 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

        if (level < 0 || !IsInRange(PvpPlayManager.Instance.gradeLevel, grade))
        {
            return;
        }

        PvpPlayManager.Instance.gradeLevel[grade] = level;
        for (int i = 0; i < pvpCharacList.Count; i++)
        {
            // gradeLevel is zero-based while grades start at 1, so slot 0 updates characters of
            // grade 1.
            if (pvpCharacList[i].grade == grade + 1)
            {
                pvpCharacList[i].ShowLevelUpAndUpdateData();
            }
        }
    }

    public void SendCompulsionTarget(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int characPIdx, int targetPIdx)
    {
        pvpSend.EncryptData(2, characPIdx, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(2, targetPIdx, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvCompulsionTarget(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int characterPIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (characterPIdx < 0)
        {
            return;
        }

        int targetMonPIdx = 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        if (targetMonPIdx < 0)
        {
            return;
        }

        // Unlike the other receivers, this one logs out-of-range indexes and an empty character
        // slot as errors.
        if (characterPIdx >= Singleton<PvpCharacManager>.Instance.pvpCharacArr.Length)
        {
            Debug.LogError("Invalid CharacIdx = " + characterPIdx);
            return;
        }
        Character character = Singleton<PvpCharacManager>.Instance.pvpCharacArr[characterPIdx];
        if (character == null)
        {
            Debug.LogError("Compulsion charac = null");
            return;
        }

        if (targetMonPIdx >= Singleton<PvpMonsterManager>.Instance.pvpMonArr.Length)
        {
            Debug.LogError("Invalid TargetMonIdx = " + targetMonPIdx);
            return;
        }

        character.enemyDtr.SetCompulsionTarget(Singleton<PvpMonsterManager>.Instance.pvpMonArr[targetMonPIdx], false);
    }

    /// <summary>
    /// Returns the current id and then advances it: after Awake the first read gives 1 and the next
    /// gives 2.
    /// </summary>
    public int CharacIdPointer
    {
        get
        {
            return _characIdPointer++;
        }
    }

    private Character GetPvpCharac(int idx)
    {
        if (idx < 0 || idx >= pvpCharacArr.Length)
        {
            return null;
        }
        return pvpCharacArr[idx];
    }

    /// <summary>
    /// Null collections and negative or too-large indexes all count as out of range.
    /// </summary>
    private static bool IsInRange(System.Collections.ICollection collection, int index)
    {
        return collection != null && index >= 0 && index < collection.Count;
    }
}
