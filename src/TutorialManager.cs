/*
 * Spawns each lobby tutorial on the first click that leads to its screen. The top four bits of the
 * tutorial level mark finished tutorials: 0x80000000 weapon, 0x40000000 magic, 0x20000000 skill
 * point and 0x10000000 shop. Awake hooks a click handler for each clear bit, and each handler
 * unhooks itself and loads its tutorial prefab when its navigation method is clicked.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    private new void OnDestroy()
    {
        // Called explicitly because this method hides the base one instead of overriding it;
        // without the call, the cached singleton reference would not be cleared.
        base.OnDestroy();

        if( PlayerData.Instance == null ) return;

        var tutoStatus = PlayerData.Instance.tutoLevel;
        if( tutoStatus < 10 ) return; // 이전 튜토까지 진행한 유저들은 이벤트풀링하지 않음

        // Bits are read again here, so a tutorial finished since Awake is skipped; its handler
        // already removed itself, and removing a handler that is not present does nothing.
        if( (tutoStatus & 0x80000000) == 0 ) {
            UIEventTrigger.clickAction -= AddWeaponTuto;
        }
        if( (tutoStatus & 0x40000000) == 0 ) {
            UIEventTrigger.clickAction -= AddMagicTuto;
        }
        if( (tutoStatus & 0x20000000) == 0 ) {
            UIEventTrigger.clickAction -= AddSkillPointTuto;
        }
        if( (tutoStatus & 0x10000000) == 0 ) {
            UIEventTrigger.clickAction -= AddShopTuto;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Levels below 10 hook nothing. For example, 0x2000000A hooks the weapon, magic and shop
        // handlers but not the skill point one.
        var tutoStatus = PlayerData.Instance.tutoLevel;
        if( tutoStatus < 10 ) return; // 이전 튜토까지 진행한 유저들은 이벤트풀링하지 않음

        if( (tutoStatus & 0x80000000) == 0 ) {
            UIEventTrigger.clickAction += AddWeaponTuto;
        }
        if( (tutoStatus & 0x40000000) == 0 ) {
            UIEventTrigger.clickAction += AddMagicTuto;
        }
        if( (tutoStatus & 0x20000000) == 0 ) {
            UIEventTrigger.clickAction += AddSkillPointTuto;
        }
        if( (tutoStatus & 0x10000000) == 0 ) {
            UIEventTrigger.clickAction += AddShopTuto;
        }
    }

    private void AddWeaponTuto(ref bool isOk, string methodName, object[] args)
    {
        if( methodName.CompareTo("OnGoToWeaponScene") == 0 ) {
            UIEventTrigger.clickAction -= AddWeaponTuto;
            GameManager.Instance.LoadPrefab("Tutorial/Prefabs/TutoWeapon", null, Vector3.zero, Vector3.one);
        }
    }

    private void AddMagicTuto(ref bool isOk, string methodName, object[] args)
    {
        if( methodName.CompareTo("OnGoToArtifactScene") == 0 ) {
            UIEventTrigger.clickAction -= AddMagicTuto;
            GameManager.Instance.LoadPrefab("Tutorial/Prefabs/TutoMagic", null, Vector3.zero, Vector3.one);
        }
    }

    private void AddSkillPointTuto(ref bool isOk, string methodName, object[] args)
    {
        if( methodName.CompareTo("OnGoToSkillPointScene") == 0 ) {
            UIEventTrigger.clickAction -= AddSkillPointTuto;
            GameManager.Instance.LoadPrefab("Tutorial/Prefabs/TutoSkillPoint", null, Vector3.zero, Vector3.one);
        }
    }

    private void AddShopTuto(ref bool isOk, string methodName, object[] args)
    {
        if( methodName.CompareTo("OnClickGoToShopScene") == 0 ) {
            UIEventTrigger.clickAction -= AddShopTuto;
            GameManager.Instance.LoadPrefab("Tutorial/Prefabs/TutoShop", null, Vector3.zero, Vector3.one);
        }
    }
}
