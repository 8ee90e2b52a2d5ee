/*
 * Holds one compose chart icon's name, name background, sprite, id and index.
 */
using UnityEngine;

public class ComposeIcon : MonoBehaviour
{
	public MyDynamicStringSprite firstName;
	public Transform nameBgTf;
	public UICharacterSprite characSprite;
	public int id;
	public int myIdx;
}
