/*
 * Holds the labels and rank icon for one climb record, filled by ClimbTopWindow and
 * ClimbUserInfoWindow.
 */
using UnityEngine;

public class MyClimbTopRankItem : MonoBehaviour
{
	public UILabel expRankLabel;
	public UILabel rankLabel;
	public UILabel waveLabel;
	public UILabel timeScoreLabel;
	public UILabel bonusScoreLabel;
	public UILabel totalScoreLabel;
	public UISprite rankIcon;

	protected void OnDestroy()
	{
		DestroyLink.Play(this);
	}
}
