/*
 * Drives a pointing-finger hint. Two rotation animations on the finger image play as a press
 * (down) or a release (up), either once or in an alternating loop. Each reports completion through
 * a callback whose bool is true for down and false for up. The Run coroutines build endless press,
 * drag and release cycles on top of these, waiting on that callback through a local flag and
 * moving this transform every frame. Init must run before any Play method, because both animation
 * fields stay null until then.
 */
using UnityEngine;
using System.Collections;
using System;

public class FingerPoint : MonoBehaviour
{
	[SerializeField]
	GameObject fingerImage;

	LRotationAnimation downAnim;
	LRotationAnimation UpAnim;

	public void Init()
	{
		// An animation whose first angle has z equal to 0 becomes the down animation, and any
		// other becomes the up one. If there is more than one of a kind, the last in component
		// order wins.
		var animantions = fingerImage.GetComponents<LRotationAnimation>();
		for( int i = 0  ; i < animantions.Length ; i++ )
		{
			if( animantions[i].localEulerAngle[0].z == 0  )
			{
				downAnim = animantions[i];
			}
			else
			{
				UpAnim = animantions[i];
			}
		}
	}

	public void PlayDown( Action<bool> endCallback = null )
	{
		// Stops every coroutine on this component, so a new play replaces any press, release or
		// loop still running.
		StopAllCoroutines();
		StartCoroutine( PlayDownAnim( endCallback )  );
	}


	IEnumerator PlayDownAnim( Action<bool> endCallback )
	{
		// The animation is re-enabled on each pass and checked only after a frame has elapsed. The
		// callback then receives true before the component is disabled.
		while( true )
		{
			downAnim.enabled = true;

			yield return null;

			if( downAnim.isFinished )
			{
				if( endCallback != null )
					endCallback( true );

				downAnim.enabled = false;

				break;
			}

		}
	}


	public void PlayUp(Action<bool> endCallback = null )
	{
		StopAllCoroutines();
		StartCoroutine( PlayUpAnim( endCallback )  );
	}

	
	IEnumerator PlayUpAnim( Action<bool> endCallback )
	{
		while( true )
		{
			UpAnim.enabled = true;
			
			yield return null;
			
			if( UpAnim.isFinished )
			{
				if( endCallback != null )
					endCallback(false);

				UpAnim.enabled = false;

				break;
			}
			
		}
	}

	public void PlayLoop( Action<bool> endCallback = null )
	{
		StopAllCoroutines();
		StartCoroutine( PlayLoopAnim( endCallback )  );
	}

	IEnumerator PlayLoopAnim( Action<bool> endCallback )
	{
		// isDown records which animation is running, so the callback reports true after a press
		// and false after a release before the loop swaps to the other animation. The coroutine
		// never ends by itself; only a new Play call or StopAllCoroutines stops it.
		bool isDown = true;

		downAnim.enabled = true;

		var targetAnim = downAnim;

		while( true )
		{


			yield return null;

			if( targetAnim.isFinished )
			{
				if( endCallback != null )
					endCallback(isDown);

				isDown = !isDown;

				targetAnim.enabled = false;

				if( isDown )
				{
					targetAnim = downAnim;
				}
				else 
				{
					targetAnim = UpAnim;
				}

				targetAnim.enabled = true;
			}
		}
	}

	/// <summary>
	/// Repeats press, drag to the target, then release. It follows the moving transforms each frame
	/// and turns world offsets from the camera into pixels using the UI's height of 1080 /
	/// (orthographicSize * 2).
	/// </summary>
	public IEnumerator RunDinamicMoveFingerPoint(Transform src, Transform dest)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so the
		// coroutine exits at once if this finger is gone.
		if( this == null )
			yield break;

		gameObject.SetActive( true );

		Camera mainCam = Camera.main;
		Transform fingerPrintTr = transform;
		Vector3 targetPos = Vector3.zero;
		float ratio = 0;



		// Shared with the completion lambdas below: each wait loop exits when a callback sets it,
		// and clears it for the next phase.
		bool isEnd = false;

		while( true )
		{
			isEnd = false;

			PlayDown((bool isDown)=>
			         {
				isEnd = true;
			});

		
			while( true )
			{
				targetPos = src.localPosition - mainCam.transform.localPosition;
				// Example: with orthographicSize 5 the ratio is 1080 / 10 = 108, so a target 2
				// units right of the camera lands at x = 216.
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				fingerPrintTr.localPosition = new Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );

				if( isEnd )
				{
					isEnd = false;
					break;
				}
				yield return null;
			}

		

			while( true )
			{
				targetPos = dest.localPosition - mainCam.transform.localPosition;
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				targetPos = new  Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );
				Vector3 fingerLocalPos = fingerPrintTr.localPosition;
				// Each frame covers a tenth of the remaining gap, for example 300 down to 270. The
				// distance is measured from the position before this step, and the drag stops once
				// it falls under 30.
				fingerPrintTr.localPosition = Vector3.Lerp( fingerLocalPos , targetPos , 0.1f );



				float distance = Vector3.Distance(fingerLocalPos,targetPos);

				if(  distance < 30f )
				{
					break;
				}

				yield return null;
			}


			PlayUp ((bool isDown)=>
			        {
				isEnd = true;
			});

			while( true )
			{
				targetPos = dest.localPosition - mainCam.transform.localPosition;
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				fingerPrintTr.localPosition = new Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );

				if( isEnd )
				{
					isEnd = false;
					break;
				}
				yield return null;
			}


			yield return null;
		}

	}

	/// <summary>
	/// Same cycle as the method above, except that the release point is a fixed position, still
	/// converted relative to the camera on every frame.
	/// </summary>
	public IEnumerator RunDinamicToStaticMoveFingerPoint(Transform src, Vector3 dest)
	{
		gameObject.SetActive( true );
		
		Camera mainCam = Camera.main;
		Transform fingerPrintTr = transform;
		Vector3 targetPos = Vector3.zero;
		float ratio = 0;

		bool isEnd = false;
		
		while( true )
		{
			isEnd = false;
			
			PlayDown((bool isDown)=>
			         {
				isEnd = true;
			});
			
			while( true )
			{
				targetPos = src.localPosition - mainCam.transform.localPosition;
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				fingerPrintTr.localPosition = new Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );
				
				if( isEnd )
				{
					isEnd = false;
					break;
				}
				yield return null;
			}
			
			
			
			while( true )
			{
				targetPos = dest - mainCam.transform.localPosition;
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				targetPos = new  Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );
				Vector3 fingerLocalPos = fingerPrintTr.localPosition;
				fingerPrintTr.localPosition = Vector3.Lerp( fingerLocalPos , targetPos , 0.1f );
				
				
				
				if( Vector3.Distance(fingerLocalPos,targetPos) < 5f )
				{
					break;
				}
				
				yield return null;
			}
			
			
			PlayUp ((bool isDown)=>
			        {
				isEnd = true;
			});
			
			while( true )
			{
				targetPos = dest - mainCam.transform.localPosition;
				ratio = 1080 / ( mainCam.orthographicSize * 2);
				fingerPrintTr.localPosition = new Vector3( targetPos.x * ratio , targetPos.y * ratio ,0 );
				
				if( isEnd )
				{
					isEnd = false;
					break;
				}
				yield return null;
			}
			
			
			yield return null;
		}
	}


	
	/// <summary>
	/// Both points are already UI local positions here, so there is no camera conversion and no
	/// tracking of moving targets.
	/// </summary>
	public IEnumerator RunUIPosMoveFingerPoint(Vector3 src, Vector3 dest)
	{
		gameObject.SetActive( true );

		Transform fingerPrintTr = transform;
		bool isEnd = false;
		
		while( true )
		{
			isEnd = false;
			
			PlayDown((bool isDown)=>
			         {
				isEnd = true;
			});

			fingerPrintTr.localPosition = src;
			while( ! isEnd )
			{
				yield return null;
			}
			

			while( true )
			{
				Vector3 fingerLocalPos = fingerPrintTr.localPosition;
				fingerPrintTr.localPosition = Vector3.Lerp( fingerLocalPos , dest , 0.1f );

				
				if( Vector3.Distance(fingerLocalPos,dest) < 5f )
				{
					break;
				}
				
				yield return null;
			}
			
			// Cleared here because the press wait loop above exits without resetting the flag.
			isEnd = false;

			PlayUp ((bool isDown)=>
			        {
				isEnd = true;
			});
			
			while( !isEnd )
			{
				yield return null;
			}
			
			
			yield return null;
		}
	}
}
