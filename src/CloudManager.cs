/*
 * Keeps a pool of sprite clouds under this object and drifts them across a screen area with a
 * slowly changing random wind. SetCloud returns the active clouds to the pool, creates more if
 * needed, gathers the atlas sprite names cloudName0, cloudName1 and so on, and places the
 * requested number. Each cloud has its own coroutine that moves it each frame until it passes
 * _limitX, then hides it and respawns it at the upwind edge while IsGenCloud is true. _WindManager
 * picks a direction once and then nudges the wind every 5 to 30 seconds within limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CloudManager : Singleton<CloudManager> {
	/// <summary>
	/// Template cloned for each pooled cloud; its UISprite width also sets the first _limitX in
	/// _WindManager, before any clone exists.
	/// </summary>
	public GameObject cloudObj ;
	public int startGenerateCount ;

	/// <summary>
	/// x and y are the smallest and largest uniform scale picked per cloud; y also sizes _limitX so
	/// the largest cloud can leave the screen completely.
	/// </summary>
	public Vector2 cloudScaleMinMaxVec ;
	/// <summary>
	/// Half-width and half-height of the area clouds are placed in, in this object's local space.
	/// </summary>
	public Vector2 screenLimitVec ;
	/// <summary>
	/// x is the strongest horizontal wind per frame, and the weakest is a quarter of it; y bounds
	/// vertical drift in both directions.
	/// </summary>
	public Vector2 windLimitVec ;

	/// <summary>
	/// Every cloud created, active or pooled; the list only grows.
	/// </summary>
	private List<GameObject> _cloudList ;
	private List<GameObject> _activingCloudList;
	private Stack<GameObject> _cloudStack ;

	/// <summary>
	/// Sprite names found in the atlas by SetCloud; each spawn picks one at random.
	/// </summary>
	private List<string> _cloudNameList ;

	/// <summary>
	/// X position past which a cloud is retired; it is positive for wind to the right and negative
	/// for wind to the left.
	/// </summary>
	private float _limitX ;
	private Vector2 _windVec ;

	/// <summary>
	/// When false, a cloud that leaves the screen stays hidden, and its new coroutine waits until
	/// something activates it again.
	/// </summary>
	private bool _isGenCloud ;

	#region Unity Functions
	void Awake () {
		this._cloudList = new List<GameObject> () ;
		this._activingCloudList = new List<GameObject> () ;

		this._cloudStack = new Stack<GameObject> () ;
		this._isGenCloud = true ;
		StartCoroutine (this._WindManager ()) ;
	}
	#endregion

	private void MakeCloud (int genCount) {
		for (int i = 0 ; i < genCount ; ++ i) {
			// Each clone starts inactive on the stack and gets its coroutine at once; that
			// coroutine idles until GetCloud activates the clone.
			GameObject cloudObj = GameObject.Instantiate (this.cloudObj) ;
			cloudObj.transform.parent = this.transform ;
			cloudObj.SetActive (false) ;

			this._cloudStack.Push (cloudObj) ;
			this._cloudList.Add (cloudObj) ;
			
			StartCoroutine (this._CloudAnimation(cloudObj)) ;
		}
	}

	public void CollectClouds () {
		
		// Clouds go back on the stack hidden, but their coroutines keep running and resume once
		// the clouds are reactivated.
		foreach (var cloud in this._activingCloudList) {
			this._cloudStack.Push (cloud) ;
			cloud.SetActive(false) ;
		}
		this._activingCloudList.Clear () ;
	}

	public void ChangeCloudName(string newName) {
		
		foreach (var cloud in this._cloudList) {
			var spr = cloud.GetComponent<UISprite>() ;
			if (spr != null) {
				spr.spriteName = newName ;
			}
		}
	}

	private GameObject GetCloud () {
		if (this._cloudStack.Count <= 0)
			return null ;

		GameObject cloud = this._cloudStack.Pop () ;
		this._activingCloudList.Add (cloud) ;
		cloud.SetActive (true) ;

		return cloud ;
	}

	public void SetCloud (string cloudName, int count) {

		this.CollectClouds () ;
		
		// Asking for 3 clouds after 5 exist makes no new ones, and 2 stay on the stack.
		if (this._cloudList.Count < count) {
			this.MakeCloud (count - this._cloudList.Count) ;
		}

		// Reads the atlas from the first cloud, so at least one cloud must exist at this point.
		var atlas = this._cloudList[0].GetComponent<UISprite> ().atlas ;
		this._cloudNameList = new List<string> ();
		// Stops at the first index with no sprite, so names after a gap are not collected.
		for (int i = 0 ; atlas.GetSprite(cloudName + i) != null ; ++ i) {
			this._cloudNameList.Add (cloudName + i) ;
		}

		for (int i = 0 ; i < count ; ++ i) {
			// Even indices go anywhere on screen and odd ones start at the upwind edge; a count of
			// 4 gives two visible clouds and two entering.
			this.MakeStartCloud (i % 2 == 0? false:true) ;
		}
	}

	/// <summary>
	/// Makes the start cloud.
	/// </summary>
	private void MakeStartCloud (bool isLimit = false) {
		GameObject cloud = this.GetCloud () ;
		if (null == cloud)
			return ;
		cloud.GetComponent<UISprite>().spriteName = this._cloudNameList[UnityEngine.Random.Range (0, this._cloudNameList.Count)] ;
		cloud.GetComponent<UISprite> ().MakePixelPerfect () ;
		cloud.transform.localScale = Vector3.one * UnityEngine.Random.Range (this.cloudScaleMinMaxVec.x, this.cloudScaleMinMaxVec.y) ;

		if (isLimit) {
			float limitX ;
			if (this._windVec.x > 0.0f) {
				// With screenLimitVec.x 400, sprite width 200 and scale 1, limitX is -500 and x
				// falls in [-625, -375].
				limitX = - this.screenLimitVec.x - cloud.GetComponent<UISprite>().localSize.x * 0.5f * cloud.transform.localScale.x ;
				cloud.transform.localPosition = new Vector2 (UnityEngine.Random.Range (limitX * 1.25f ,limitX * 0.75f), 
				                                             UnityEngine.Random.Range (-this.screenLimitVec.y, this.screenLimitVec.y)
				                                             ) ;
			} else {
				limitX = this.screenLimitVec.x + cloud.GetComponent<UISprite>().localSize.x * 0.5f * cloud.transform.localScale.x ;
				cloud.transform.localPosition = new Vector2 (UnityEngine.Random.Range (limitX * 0.75f ,limitX * 1.25f), 
				                                             UnityEngine.Random.Range (-this.screenLimitVec.y, this.screenLimitVec.y)
				                                             ) ;
			}
		} else {
			cloud.transform.localPosition = new Vector2 (UnityEngine.Random.Range (-this.screenLimitVec.x, this.screenLimitVec.x),
			                                             UnityEngine.Random.Range (-this.screenLimitVec.y, this.screenLimitVec.y)
			                                             ) ;
		}
	}
	
	/// <summary>
	/// Makes the limit cloud.
	/// 시작 지점에서 구름을 설정 해주는 로직 
	/// </summary>
	private void MakeLimitCloud (GameObject cloudObj) {
		
		// The cloud is still inactive here, so the restarted coroutine just waits.
		if (this._isGenCloud == false) {
			StartCoroutine (this._CloudAnimation(cloudObj)) ;
			return ;
		}
		
		cloudObj.SetActive (true) ;
		cloudObj.GetComponent<UISprite>().spriteName = this._cloudNameList[UnityEngine.Random.Range (0, this._cloudNameList.Count)] ;
		cloudObj.GetComponent<UISprite> ().MakePixelPerfect () ;
		
		cloudObj.transform.localScale = Vector3.one * UnityEngine.Random.Range (this.cloudScaleMinMaxVec.x, this.cloudScaleMinMaxVec.y) ;
		
		if (_windVec.x > 0.0f) {
			
			// Starts exactly half the scaled sprite width outside the left edge, e.g. at -500 in
			// the example above.
			cloudObj.transform.localPosition = new Vector2 (-screenLimitVec.x - cloudObj.GetComponent<UISprite>().localSize.x * 0.5f * cloudObj.transform.localScale.x, 
			                                                UnityEngine.Random.Range (-screenLimitVec.y, screenLimitVec.y)
			                                                ) ;
			
		} else {
			cloudObj.transform.localPosition = new Vector2 (screenLimitVec.x + cloudObj.GetComponent<UISprite>().localSize.x * 0.5f * cloudObj.transform.localScale.x, 
			                                                UnityEngine.Random.Range (-screenLimitVec.y, screenLimitVec.y)
			                                                ) ;
			
		}
		StartCoroutine (this._CloudAnimation (cloudObj)) ;
	}
	
	/// <summary>
	/// Clouds the animation.
	/// </summary>
	/// <returns>The animation.</returns>
	private IEnumerator _CloudAnimation (GameObject cloudObj) {
		Transform cloudTf = cloudObj.transform;
		// The wind is sampled at 80 to 120 percent once per run, so later wind changes reach a
		// cloud only after it respawns; a wind x of 2 gives 1.6 to 2.4 per frame.
		var windVec = new Vector3 (UnityEngine.Random.Range (0.8f * this._windVec.x, 1.2f * this._windVec.x), 
		                           UnityEngine.Random.Range (0.8f * this._windVec.y, 1.2f * this._windVec.y), 
		                           0.0f) ;
		
		while(true) {
			yield return null ;
			if (cloudObj.activeSelf == false) {
				continue ;
			}
			if (this._limitX < 0.0f) {
				if (cloudTf.localPosition.x > this._limitX) {
					cloudTf.localPosition += windVec ;
					continue ;
				}
			}
			if (this._limitX > 0.0f) {
				if (cloudTf.localPosition.x < this._limitX) {
					cloudTf.localPosition += windVec ;
					continue ;
				}
			}
			break ;
		}
		
		// Hidden for a random 0 to 1 second before it respawns.
		cloudObj.SetActive (false) ;
		yield return new WaitForSeconds (UnityEngine.Random.Range (0.0f, 1.0f)) ;
		this.MakeLimitCloud (cloudObj) ;
	}
	
	/// <summary>
	/// Winds the manager.
	/// 바람 조정.
	/// </summary>
	/// <returns>The manager.</returns>
	private IEnumerator _WindManager () {
		
		// The integer Range returns 0 or 1, so each direction has an even chance.
		bool isLeft = UnityEngine.Random.Range (0, 2) < 1? true : false ;
		if (isLeft) {
			// With windLimitVec.x at 4, the leftward wind x falls in [-4, -1].
			this._windVec = new Vector2 (UnityEngine.Random.Range (-this.windLimitVec.x, -this.windLimitVec.x * 0.25f), UnityEngine.Random.Range (-this.windLimitVec.y, this.windLimitVec.y)) ;
		} else {
			this._windVec = new Vector2 (UnityEngine.Random.Range (this.windLimitVec.x * 0.25f, this.windLimitVec.x), UnityEngine.Random.Range (-windLimitVec.y, windLimitVec.y)) ;
		}
		
		if (this._windVec.x > 0.0f) {
			this._limitX = this.screenLimitVec.x + cloudObj.GetComponent<UISprite>().localSize.x * 0.5f * cloudScaleMinMaxVec.y ;			
		} else {
			this._limitX = -this.screenLimitVec.x - cloudObj.GetComponent<UISprite>().localSize.x * 0.5f * cloudScaleMinMaxVec.y ;
		}
		
		while(true) {
			yield return new WaitForSeconds (UnityEngine.Random.Range (5.0f, 30.0f)) ;
			
			Vector2 addVec = new Vector2 (UnityEngine.Random.Range (-0.5f, 0.5f), UnityEngine.Random.Range (-0.1f, 0.1f)) ;
			this._windVec += addVec ;
			
			// The clamp keeps the direction chosen at the start, so with a positive windLimitVec.x
			// the wind never reverses and _limitX keeps its sign.
			if (isLeft) {
				if (this._windVec.x < -this.windLimitVec.x) {
					this._windVec.x = -this.windLimitVec.x  ;
				} else if (this._windVec.x > -this.windLimitVec.x * 0.25f) {
					this._windVec.x = -this.windLimitVec.x  * 0.25f;
				}
			} else {
				if (this._windVec.x > this.windLimitVec.x) {
					this._windVec.x = this.windLimitVec.x ;
				} else if(this._windVec.x < this.windLimitVec.x * 0.25f) {
					this._windVec.x = this.windLimitVec.x * 0.25f ;
				}
			}
			
			if (this._windVec.y > this.windLimitVec.y) {
				this._windVec.y = this.windLimitVec.y ;
			} else if (this._windVec.y < -this.windLimitVec.y) {
				this._windVec.y = -this.windLimitVec.y ;
			}
			
			// Recomputes the limit from the first clone, whose sprite size can differ from the
			// prefab after a spawn changed its sprite.
			if (_cloudList != null && _cloudList.Count > 0) {
				
				if (this._windVec.x > 0.0f) {
					this._limitX = this.screenLimitVec.x + this._cloudList[0].GetComponent<UISprite>().localSize.x * 0.5f * this.cloudScaleMinMaxVec.y ;
				} else {
					this._limitX = -this.screenLimitVec.x - this._cloudList[0].GetComponent<UISprite>().localSize.x * 0.5f * this.cloudScaleMinMaxVec.y ;
				}
				
			}
		}
	}

	#region Getter/Setter
	/// <summary>
	/// Read by MakeLimitCloud each time a cloud leaves the screen.
	/// </summary>
	public bool IsGenCloud {
		get {
			return this._isGenCloud ;
		}
		set {
			this._isGenCloud = value ;
		}
	}
	#endregion
}
