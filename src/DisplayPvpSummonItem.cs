/*
 * Shows a summoned character's sprite, its line and its name in the grade color. Unlike text
 * notices, its height comes from the background sprite size times its scale, divided by 16.
 */
using UnityEngine;

public sealed class DisplayPvpSummonItem : DisplayBase
{
	public 		UICharacterSprite 		charac;
	public 		MyDynamicStringSprite 	nameLabel;

	public void Set(int characId)
	{
		charac.RemakeSprite(false, characId, GameManager.Instance.s_CharAniNames[0][characId][0]);
		informStringSprite.Text = PlayManager.Instance.GetCharacWord(characId);
		nameLabel.Text = GameManager.Instance.GetCharacName(characId);
		nameLabel.TextColor = GameManager.Instance.GetCharacGradeOneColor(characId);
		myHeight = bgSprite.spriteSize.y * bgSprite.scale.y * 0.0625F;
		ornamentTf.localPosition = Vector3.down * (myHeight * 0.5F - 0.25F);
	}
}
