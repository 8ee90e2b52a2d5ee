/*
 * Picks this week's climb stage from the game clock on enable and shows its sprite, name and
 * description; EnterStage maps button index 0 or 1 to a lobby stage entry and ignores others.
 */
using UnityEngine;

public class SelectChallengeWindow : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	int _weekVal;
	public int WeekVal { get{ return _weekVal; } }
	public UISprite climbTopImage;
	public UILabel climbTopNameLabel;
	public UILabel climbTopInformLabel;
	public GameObject comingWindowObj;
	
	void Awake()
	{
	}
	
	public void EnterStage( int idx )
	{
		switch( idx )
		{
		case 0:
			LobbyManager.Instance.EnterStage( 12, true );
			break;
		case 1:
			LobbyManager.Instance.EnterStage( 13, true );
			break;
		default:
			break;
		}
	}
	
	void OnEnable()
	{
		int curtime = GameManager.Instance.CurTime + 32400 - 345600 - 18000;
		int weekValue = curtime / 604800; // 일주일
		// Weeks cycle through 600 to 604; the check below fails only for a negative curtime, where
		// C# % returns a negative remainder.
		_weekVal = ( weekValue % 5 ) + 600;
		climbTopImage.spriteName = _weekVal.ToString();
		if( _weekVal >= 600 && _weekVal < 605 )
		{
			climbTopNameLabel.text = "[b]" + Localization.Get( "@StageName" + _weekVal );
			climbTopInformLabel.text = Localization.Get( "@StageDesc" + _weekVal );
		}
	}	
}
