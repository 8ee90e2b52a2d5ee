/*
 * Shows a buff count as "+n" and tints it by the count.
 */
using UnityEngine;

public class BuffCounter : MonoBehaviour
{
	public 		MyDynamicStringSprite textSprite;
	
	public void SetCount(int bufCount)
	{
		textSprite.Text = "+" + bufCount;
		// Counts 1 through 7 each get a fixed color; any other value, including 0, negatives or
		// anything above 7, falls to the default color.
		switch(bufCount)
		{
		case 1 : textSprite.TextColor = new Color(0F, 1F, 1F, 1F); break;
		case 2 : textSprite.TextColor = new Color(0F, 1F, 0.5F, 1F); break;
		case 3 : textSprite.TextColor = new Color(0F, 1F, 0F, 1F); break;
		case 4 : textSprite.TextColor = new Color(1F, 1F, 0F, 1F); break;
		case 5 : textSprite.TextColor = new Color(1F, 0.5F, 0F, 1F); break;
		case 6 : textSprite.TextColor = new Color(1F, 0F, 0F, 1F); break;
		case 7 : textSprite.TextColor = new Color(1F, 0F, 0.5F, 1F); break;
		default : textSprite.TextColor = new Color(1F, 0F, 1F, 1F); break;
		}
	}
}
