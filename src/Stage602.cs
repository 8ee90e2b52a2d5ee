using UnityEngine;

/// <summary>
/// tutorial Stage Team6 - 2.
/// </summary>
public class Stage602 : MonoBehaviour
{
    void Start()
    {
        // 캐릭터 레벨을 생성기준으로 삼지 않고 %확률로 스테이지를 생성한다.
        PlayManager.Instance.item_genLackOfUnitPercent.Value += 100;
    }
}
