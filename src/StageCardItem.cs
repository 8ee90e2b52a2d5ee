/*
 * Holds a stage card's icon, background and labels, and calls DestroyLink.Play when destroyed.
 */
using UnityEngine;


public class StageCardItem : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	public UISprite iconSprite;
	public UISprite bgSprite;
	public UILabel  stageNameLabel;
	public UILabel  stageInformLabel;
}
