/*
 * Shows a floating message at a given position saying why a temple is locked; when animated,
 * Update raises it 1.5 units per frame and hides it after 81 frames.
 */
using UnityEngine;

public class ShowInformWhenOpenItem : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}
	
	Transform _tf;
	int _timerFrame;
	public UILabel informLabel;

	public void ShowInformWhenOpen( int templeId, Vector3 pos, bool isAnimated = true )
	{
		if( templeId == SelectStageLobby.Instance.templeOpenStageIdx )
		{
			informLabel.text = Localization.Get( "@TempleOpenCondition1" );	
		}
		else if( templeId == 1 )
		{
			informLabel.text = Localization.Get( "@TempleOpenCondition0" );	
		}
		else
		{
			informLabel.text = string.Format( Localization.Get( "@TempleOpenCondition2" ), templeId - 1 );				
		}
	
		if( _tf == null ) _tf = GetComponent< Transform >();
		_tf.position = pos;
		_tf.localPosition += new Vector3( 50, 50, 0 );
		_timerFrame = 0;
		
		// Deactivating and then activating restarts the object even when it is already showing, so
		// its enable handlers run again.
		gameObject.SetActive( false );
		gameObject.SetActive( true );
		
		this.isAnimated = isAnimated;
		GetComponentInChildren< ColorAnimation >().enabled = isAnimated;
		if( !isAnimated )
		{
			Color c = informLabel.color;
			c.a = 255.0f;
			c.r = 255.0f;
			informLabel.color = c;
		}
	}

	bool isAnimated = true;
	void Update()
	{
		// Without animation the message stays in place until something else hides it.
		if( !isAnimated ) return;

		_tf.localPosition += Vector3.up * 1.5f;
		
		_timerFrame++;
		if( _timerFrame > 80 )
		{
			_timerFrame = 0;
			gameObject.SetActive( false );
		}
	}
}
