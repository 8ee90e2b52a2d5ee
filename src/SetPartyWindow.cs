/*
 * References a character grid, its parent and the selected-character objects, and calls
 * DestroyLink.Play when destroyed.
 */
using UnityEngine;

public class SetPartyWindow : MonoBehaviour
{
	public UIGrid characGrid;
	public Transform characGridParentTf;
	public GameObject[] selectedCharacObjs;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
