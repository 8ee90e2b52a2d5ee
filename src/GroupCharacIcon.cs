/*
 * Holds a group character icon and a transform used for its character link.
 */
using UnityEngine;

public class GroupCharacIcon : MonoBehaviour
{
	public UICharacterSprite characIcon;
	public Transform connectCharacTf;
}
