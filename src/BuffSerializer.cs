/// <summary>
/// The saved form of a Buff on a unit: a Buff is a pooled component and cannot be kept itself, so
/// a save keeps these values and the load gives the buff again (BuffManager/DebuffManager
/// HideGiveBuff) for the frames it had left.
/// </summary>
[System.Serializable]
public class BuffSerializer
{
    public BuffType buffType;
    public DebuffType debuffType;
    public int bufId;
    public int debufId;
    public int pId;
    public MySecurityFloat bufLevel;
    public int wakeUpIdx;
    public MySecurityFloat fAmount;
    public int endTimerFrame;
    public string s_MyName;

    public BuffSerializer(Buff buff)
    {
        buffType = buff.buffType;
        debuffType = buff.debuffType;
        bufId = buff.bufId;
        debufId = buff.debufId;
        pId = buff.pId;
        bufLevel = buff.bufLevel;
        wakeUpIdx = buff.wakeUpIdx;
        fAmount = buff.FAmount;
        endTimerFrame = buff.endTimerFrame;
        s_MyName = buff.MyName;
    }
}
