/*
 * Groups the banner sprite, stage labels, inform items and render-queue component of a window, and
 * passes itself to DestroyLink.Play when destroyed.
 */
using UnityEngine;

public class DescendWindow : MonoBehaviour
{
    public MySprite bannerSprite;
	public UILabel stageNameLabel;
	public UILabel stageInformLabel;
    public UILabel dataInformLabel0;
    public InformItem[] specialInformItems;
	public SetRenderQueue renderQueue;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
