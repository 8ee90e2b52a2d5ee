/*
 * Fills every entry of the color animation with one fixed color chosen by class type 0 through 7.
 * Any other type leaves the colors unchanged, and an empty color array leaves nothing to change.
 */
using UnityEngine;
public class genEffect : MonoBehaviour
{
	public	MeshColorAnimation	colorAni;
	
	public 	void Gen(int classType)
	{
		for(int i=0; i<colorAni.color.Length; ++i)
		{
			switch(classType)
			{
			case 0:
				colorAni.color[i] = new Color32(0xf1, 0xdf, 0x96, 0xff);
				break;
			case 1:
                colorAni.color[i] = new Color32(0xf0, 0x0a, 0x0a, 0xff);
				break;
			case 2:
				colorAni.color[i] = new Color32(0xd2, 0x68, 0xff, 0xff);
				break;
			case 3:
				colorAni.color[i] = new Color32(0x00, 0x96, 0xf5, 0xff);
				break;
			case 4:
				colorAni.color[i] = new Color32(0xf5, 0x55, 0xcd, 0xff);
				break;
			case 5:
				colorAni.color[i] = new Color32(0x00, 0xc8, 0x4c, 0xff);
				break;
			case 6:
				colorAni.color[i] = new Color32(0xde, 0x66, 0x36, 0xff);
				break;
			case 7:
				colorAni.color[i] = new Color32(0xa4, 0xa4, 0xa4, 0xff);
				break;
			default:
				break;
			}
		}
	}
}
