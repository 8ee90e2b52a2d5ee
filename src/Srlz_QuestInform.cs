/*
 * Holds one quest's serializable data: its type, reward kind and amount, and an id that stays zero
 * until AddQuest stores the displayed index.
 */
using UnityEngine;

[System.Serializable]
public class Srlz_QuestInform
{
    public MySecurityInt questId;
    public MySecurityInt questType;
    public RewardsType rewardType;
    public MySecurityInt rewardCount;
    public Srlz_QuestInform(MySecurityInt questType_, RewardsType rewardType_, MySecurityInt rewardCount_)
    {
        questId = new MySecurityInt(0, MySecurity.MySecurityType.none);
        questType = questType_;
        rewardType = rewardType_;
        rewardCount = rewardCount_;
    }
}
