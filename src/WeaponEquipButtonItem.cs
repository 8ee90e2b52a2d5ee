/*
 * Shows or hides the equip-button panel for one weapon and picks which of its buttons appear from
 * that weapon's data and the player's inventory. SetActive is the single entry point, and
 * activeSelf reports the GameObject's own active flag to callers.
 */
using UnityEngine;

public class WeaponEquipButtonItem : MonoBehaviour
{
    public GameObject changeOptionObj;
    public GameObject extractionButtonObj;

    Transform tr;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void SetActive(bool value, int weaponId)
    {
        // The Sell child is toggled before the active check, so it is updated even when the panel
        // is being hidden.
        if(WeaponLobby.Instance.IsLegendaryWeapon(weaponId))
            transform.FindChild("Button_Sell").gameObject.SetActive(false);
        else
            transform.FindChild("Button_Sell").gameObject.SetActive(true);

        if(tr == null){
            tr = transform;
        }

        gameObject.SetActive(value);

        if (value)
        {
            changeOptionObj.SetActive(Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_ChangeWeaponStat));

            if (Singleton<WeaponDataManager>.Instance.IsLegend(weaponId))
            {
                tr.localPosition = new Vector3(520f, -340f);

                extractionButtonObj.SetActive(false);
            }
            else
            {
                tr.localPosition = new Vector3(520f, -270f);

                extractionButtonObj.SetActive(true);
            }
        }
    }

    public bool activeSelf { get { return gameObject.activeSelf; } }
}
