/*
 * Plays the magic grade-up result scene. While it is active, the normal lobby cameras are off and
 * the direct cameras are on. ShowMagicGradeupAnimation fills the two material images and the
 * result image from their atlases, then activates the object. ShutDownMagicGradeupAnimation
 * deactivates it, which restores the cameras and plays the success sound, and then opens the
 * grade-up info window for the stored result.
 */
using UnityEngine;

public class MagicGradeUpAnimation : MonoBehaviour 
{
	public UISprite mat1BgSprite;
	public UISprite mat1Sprite;
	
	public UISprite mat2BgSprite;
	public UISprite mat2Sprite;
	
	public UISprite resultBgSprite;
	public UISprite resultSprite;

	/// <summary>
	/// Result magic kept until shutdown so the info window can show it.
	/// </summary>
	private MagicData _tempAd;

	void OnDestroy () {	DestroyLink.Play(this); }

	void OnEnable()
	{
		foreach(Camera cam in LobbyManager.Instance.normalCams)
			cam.enabled = false;
		foreach(Camera cam in LobbyManager.Instance.directCams)
			cam.gameObject.SetActive(true);
	}
	
	void OnDisable()
	{
		foreach(Camera cam in LobbyManager.Instance.normalCams)
			cam.enabled = true;
		foreach(Camera cam in LobbyManager.Instance.directCams)
			cam.gameObject.SetActive(false);
		LobbySoundManager.Instance.PlaySuccessSound();
	}
	
	/// <summary>
	/// matIds must hold at least two material ids. The sprites fill in whenever each atlas callback
	/// runs.
	/// </summary>
	public void ShowMagicGradeupAnimation(MagicData ad, int[] matIds)
	{
		_tempAd = ad;
		GameManager.Instance.GetMagicAtlas(matIds[0], delegate(UIAtlas atlas) 
		{
			mat1BgSprite.atlas = atlas;
			mat1BgSprite.spriteName = "bg" + MagicDataManager.Instance.GetGrade(matIds[0]);
			mat1BgSprite.MakePixelPerfect();
			
			mat1Sprite.atlas = atlas;
			mat1Sprite.spriteName = matIds[0].ToString();
			mat1Sprite.MakePixelPerfect();
		});
		
		GameManager.Instance.GetMagicAtlas(matIds[1], delegate(UIAtlas atlas) 
		{
			mat2BgSprite.atlas = atlas;
			mat2BgSprite.spriteName = "bg" + MagicDataManager.Instance.GetGrade(matIds[1]);
			mat2BgSprite.MakePixelPerfect();
			
			mat2Sprite.atlas = atlas;
			mat2Sprite.spriteName = matIds[1].ToString();
			mat2Sprite.MakePixelPerfect();
		});
		
		GameManager.Instance.GetMagicAtlas(matIds[1], delegate(UIAtlas atlas) 
		{
			resultBgSprite.atlas = atlas;
			resultBgSprite.spriteName = "bg" + MagicDataManager.Instance.GetGrade(ad.itemId);
			resultBgSprite.MakePixelPerfect();
			
			resultSprite.atlas = atlas;
			resultSprite.spriteName = ad.itemId.ToString();
			resultSprite.MakePixelPerfect();
		});

		gameObject.SetActive(true);
	}

	public void ShutDownMagicGradeupAnimation()
	{
		gameObject.SetActive(false);
		ArtifactLobby.Instance.ShowArtifactInformWindow(_tempAd, ArtifactLobby.ArtifactInformType.gradeUp, null);
	}
}
