/*
 * A panel that shows a monster's idle sprite over a black silhouette copy, along with its name and
 * a text. It removes itself when PlayManager raises its wave bonus event.
 */
using UnityEngine;

public sealed class DisplaySkillMonItem : DisplayBase
{
	public UICharacterSprite charac;
	public UICharacterSprite characBg;
	public MyDynamicStringSprite nameLabel;
	public MyDynamicStringSprite informLabel;


	public void Set(int monId, string informStr)
	{
		charac.RemakeSprite(true, monId, GameManager.Instance.s_CharAniNames[(int)ObjType.monster][monId][(int)AniState.IDLE]);
		characBg.RemakeSprite(true, monId, GameManager.Instance.s_CharAniNames[(int)ObjType.monster][monId][(int)AniState.IDLE]);
		characBg.MyColor = Color.black;

		// Moves the front sprite down by half the background sprite's height in world units
		// (pixels / 16).
		float height = characBg.spriteSize.y * characBg.scale.y * 0.0625f;
		Vector3 tempPos = charac.transform.localPosition;
		tempPos.y = -height * 0.5f;
		charac.transform.localPosition = tempPos;

		informLabel.Text = informStr;
		nameLabel.Text = GameManager.Instance.GetMonsterName(monId);
		myHeight = bgSprite.spriteSize.y * bgSprite.scale.y * 0.0625f;
		ornamentTf.localPosition = Vector3.down * (myHeight * 0.5f - 0.25f);
	}
	void OnEnable()
	{
		base.OnEnable();
		// Subscribed on every enable; ShutDown unsubscribes, so the panel lasts until the next
		// wave bonus event.
		PlayManager.Instance.ac_np_waveBonus += ShutDown;
	}

	public void ShutDown(int a, int restSecs)
	{
		PlayManager.Instance.ac_np_waveBonus -= ShutDown;
		Singleton<DisplayManager>.Instance.DelDisplay(id);
	}
	
}
