/*
 * Sets the reward icon from a RewardsType: soul, darkSoul and jewel each pick a sprite name, and
 * any other value stores the type but leaves the sprite unchanged.
 */
using UnityEngine;

public class Rewards : MonoBehaviour
{
	public RewardsType rewardsType;
	public UICharacterSprite rewardShape;
	public NumberSprite price;

	private const string s_Soul = "soul";
	private const string s_DarkSoul = "darkSoul";
	private const string s_Jewel = "jewel";
	
	public void UpdateShape(RewardsType type)
	{
		rewardsType = type;
		switch(rewardsType)
		{
			case RewardsType.soul:
				rewardShape.RemakeSprite(false, 0, s_Soul);
			break;
			
			case RewardsType.darkSoul:
				rewardShape.RemakeSprite(false, 0, s_DarkSoul);
			break;
			
			case RewardsType.jewel:
				rewardShape.RemakeSprite(false, 0, s_Jewel);
			break;
		}
	}
}
