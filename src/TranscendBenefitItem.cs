/*
 * Shows a weapon's attack power before and after its next transcend, along with the localized text
 * for the bonus that transcend unlocks. ShowBenefit fills the labels and reveals the panel, and
 * ShutDown blanks the labels and hides it.
 */
using UnityEngine;

public class TranscendBenefitItem : MonoBehaviour {
    public GameObject hideObj;
    public UILabel prevAttackPower;
    public UILabel nextAttackPower;
    public UILabel additionalBenefit;

    public void ShowBenefit(WeaponData wd) {
        WeaponInform wi = Singleton<WeaponDataManager>.Instance.weaponInform[wd.weaponId];
        float baseAttackPower = wi.attackPower.Value;
        baseAttackPower += wi.attackPowerUnit.Value * (wd.level - 1);
		// Each transcend adds 10% of the level-scaled base. For example, a base of 50 at
		// transcendCount 2 gives 50 + 50*2*0.1 = 60, and the next transcend gives 65.
		float prevAP =baseAttackPower + baseAttackPower * wd.transcendCount * 0.1f;
		float nextAP =baseAttackPower + baseAttackPower * (wd.transcendCount + 1) * 0.1f;
        prevAttackPower.text = Localization.Get("@AttackPower") + "\n" + (prevAP).ToString("0.0") + "%";
        nextAttackPower.text = Localization.Get("@AttackPower") + "\n" + (nextAP).ToString("0.0") + "%";
        additionalBenefit.text = Localization.Get("@TranscendInform" + (wd.transcendCount + 1));
        hideObj.SetActive(true);
    }

    public void ShutDown() {
        prevAttackPower.text = string.Empty;
        nextAttackPower.text = string.Empty;
        additionalBenefit.text = string.Empty;
        hideObj.SetActive(false);
    }
}
