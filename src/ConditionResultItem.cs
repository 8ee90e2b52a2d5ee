/*
 * Unity component holding a reward item reference, cleared when destroyed.
 */
using UnityEngine;

public class ConditionResultItem : MonoBehaviour
{
    public RewardItem rewardItem;

    void OnDestroy()
    {
        rewardItem = null;
    }
}
