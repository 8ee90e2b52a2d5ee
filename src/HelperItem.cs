/*
 * Holds a label and material item references, and passes itself to DestroyLink.Play when
 * destroyed.
 */
using UnityEngine;

public class HelperItem : MonoBehaviour
{
	public UILabel whenLabel;
    public ComposeChartMatItem[] ccmi;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
