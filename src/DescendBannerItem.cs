/*
 * Shows a special stage banner. It loads the stage's banner texture asynchronously, applies it to
 * the sprite, activates itself and starts a countdown to the stage's close time. The countdown
 * refreshes every half second. Once the time has passed, it asks the special dungeon scene to
 * rebuild its banners.
 */
using UnityEngine;
using System.Collections;

public class DescendBannerItem : MonoBehaviour
{
	public MySprite bannerSprite;
	public UILabel timerLabel;
    public int stageId;
	
	Coroutine _timerCoroutine;
	
	void OnDestroy()
	{
		DestroyLink.Play (this);
	}
	
	/// <summary>
	/// Coroutines stop when the game object is deactivated, so the stored handle is cleared here.
	/// </summary>
	void OnDisable()
	{
		_timerCoroutine = null;
	}
	
	public void ShowDescend( DescendTimeTable dtt )
	{
		stageId = dtt.stageId;
        int id = dtt.stageId;
        // Ids below 100000 load "<id>.png" and larger ids load "<id>_S.png"; for example, 100123
        // loads 100123_S.png.
        string path = id < 100000 ? id + ".png" : id + "_S.png";
        BannerTextureManager.Instance.GetTexture(path,
            delegate(Texture2D tex)
            {
                // The callback can arrive after this item has been destroyed, so it returns on a
                // null texture or a destroyed object.
                if (tex == null || this == null)
                {
                    return;
                }
                bannerSprite.spriteMaterial.mainTexture = tex;
                bannerSprite.spriteMaterial.SetTexture("_AlphaTex", Resources.Load("StageBanners/_A") as Texture2D);
                bannerSprite.spriteSize.x = bannerSprite.spriteMaterial.mainTexture.width;
                bannerSprite.spriteSize.y = bannerSprite.spriteMaterial.mainTexture.height;
				bannerSprite.Awake();
				// Turning SetRenderQueue off and back on makes its OnDisable and OnEnable run
				// again for the new material.
				bannerSprite.GetComponent<SetRenderQueue>().enabled = false;
                bannerSprite.GetComponent<SetRenderQueue>().enabled = true;

				gameObject.SetActive(true);
				
				if(_timerCoroutine != null)
				{
					StopCoroutine(_timerCoroutine );
				}
				
				if(this != null && gameObject.activeInHierarchy)
				{
					_timerCoroutine = StartCoroutine(_ShowTimer( dtt ));
				}
            },
            null);
	}
	
	IEnumerator _ShowTimer( DescendTimeTable dtt )
	{
		// Ids of 100000 or more, or a duration of zero or less, get an empty label and no
		// countdown.
		if(dtt.continueHour <= 0 || dtt.stageId >= 100000)
		{
			timerLabel.text = string.Empty;
			yield break;
		}
		
		System.DateTime closeTime = dtt.startTime.AddHours(dtt.continueHour );
		

		while(true)
		{
			yield return new WaitForSeconds( 0.5f );

			// Builds the current time from CurTime as seconds since the Unix epoch, then adds nine
			// hours before comparing it with closeTime.
			System.DateTime curTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			curTime = curTime.Add(new System.TimeSpan(0, 0, GameManager.Instance.CurTime ));
			curTime = curTime.AddHours(9);
			
			System.TimeSpan restTime = closeTime - curTime;
	
			timerLabel.text = string.Format(Localization.Get("@DescendRestTime"),restTime );

			// The label is written once with the negative remaining time before the loop ends.
			if(restTime.Ticks < 0)
			{
				LobbyManager.Instance.scene_SpecialDungeon.UpdateBanners();
				break;
			}
		}

	}
}
