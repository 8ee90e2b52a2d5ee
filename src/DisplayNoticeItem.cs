/*
 * Plain text notice whose box height follows its text.
 */
using UnityEngine;
//--------------------------------------------
// 운영자가 쓴 글을 알립니다.
// 단순 텍스트 박스입니다.
//--------------------------------------------
public sealed class DisplayNoticeItem : DisplayBase
{
	public string		informStr;
	
	public void Set(string str)
	{
		informStr = str;
		UpdateShow();
	}

	private void UpdateShow()
	{
		informStringSprite.Text = informStr;
		// Height is the negated text maxY, scaled by 1/16, plus 4 units. The background's y scale
		// is set so that its sprite height, also scaled by 1/16, matches.
		myHeight = -informStringSprite.maxY * informStringSprite.scale.y * 0.0625F + 4F;
		bgSprite.Scale = new Vector2(bgSprite.Scale.x, myHeight / (bgSprite.spriteSize.y * 0.0625F));
		ornamentTf.localPosition = Vector3.down * (myHeight * 0.5F - 0.25F);
	}
}
