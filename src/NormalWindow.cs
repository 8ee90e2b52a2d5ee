/*
 * References a play background sprite, stage labels and inform items, and calls DestroyLink.Play
 * when destroyed.
 */
using UnityEngine;

public class NormalWindow : MonoBehaviour
{
	public UISprite playBgSprite;
	public UILabel stageNameLabel;
    public UILabel dataInformLabel0;
    public InformItem[] specialInformItems;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
