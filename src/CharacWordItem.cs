/*
 * Exposes the string sprite that shows a character's word text.
 */
using UnityEngine;

public class CharacWordItem : MonoBehaviour
{
	public MyDynamicStringSprite wordStringSprite;
}
