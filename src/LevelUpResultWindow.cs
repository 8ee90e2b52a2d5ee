using UnityEngine;

/// <summary>
/// 아이템 강화 결과 창 오브젝트 클래스.
/// </summary>
public class LevelUpResultWindow : MonoBehaviour
{
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite bgSprite;

	void OnDestroy () {	DestroyLink.Play(this); }
}
