/*
 * Shows a combo count in green when a skill was used and white otherwise, with the skill's inform
 * text below it.
 */
using UnityEngine;

public class PvpComboItem : MonoBehaviour {
	public MyDynamicStringSprite comboLabel;
	public MyDynamicStringSprite informLabel;

	public void ShowCombo(int combo, int skillId = 0) {
		// Hidden first, so a zero or negative combo leaves the item off.
		gameObject.SetActive(false);

		if(combo <= 0) {
			return;
		}
		comboLabel.Text = combo + " Combo";

		if(skillId > 0) {
			// 스킬을 사용한 경우에는 초록색으로 표시한다.
			comboLabel.TextColor = new Color32(0, 255, 0, 255);
		}
		else {
			comboLabel.TextColor = new Color32(255, 255, 255, 255);
		}
		informLabel.Text = PvpSkillManager.Instance.GetSendSkillInform(skillId);

		gameObject.SetActive(true);
	}
}
