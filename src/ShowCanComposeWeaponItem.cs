/*
 * Holds one composable weapon's id, its result icon and its material icons.
 */
using UnityEngine;

public class ShowCanComposeWeaponItem : MonoBehaviour
{
    public int weaponId;
    public WeaponIconItem resultItem;
    public WeaponUpgradeMatIcon[] mats;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
