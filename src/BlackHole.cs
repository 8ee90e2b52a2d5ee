using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The black hole a Mon_BlackHoleGenerator places on the field. When it is shot, every hero on
/// the field within range is stunned for a while, and the effect goes back to its pool.
/// </summary>
public class BlackHole : MonoBehaviour
{
	public float range = 10f;

	public int stunFrame = 180;

	public int skillId = 919;

	public void Shoot()
	{
		Vector2 center = transform.position;
		int buffPId = PlayManager.Instance.bufPIdPointer++;
		List<Character> characList = CharacManager.Instance.characList;
		for (int i = 0; i < characList.Count; i++)
		{
			Character charac = characList[i];
			if (charac.run.MyLocation != Location.normal)
			{
				continue;
			}
			// The field is drawn at half height, so y counts double for the distance.
			Vector2 dis = charac.myPos - center;
			dis.y *= 2f;
			if (dis.sqrMagnitude <= range * range)
			{
				Singleton<BuffCollectManager>.Instance.GiveBuff(charac, BuffType.spiritStun, stunFrame, new MySecurityFloat(0f), skillId, buffPId);
			}
		}
		gameObject.SetActive(false);
	}
}
