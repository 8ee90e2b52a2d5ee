/*
 * Shows one luck card as a popup. Show places the constellation sprite at one of 12 points on a
 * ring, fills the localized description with the value as a percent and reopens the object. While
 * enabled it counts fixed-update ticks, and OnClose hides it only after 60 ticks.
 */
using UnityEngine;

public class ShowLuckCardItem : FixedUpdateBase {
	
	public UICharacterSprite constellationSprite;
	public MyDynamicStringSprite informStrSprite;
	
	bool _isCanClose;
	int _count;
	
	void OnEnable()
	{
		AddOnlyPlaySceneFixedUpdate();
	}
	void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}
	public void Show(int id, float val)
	{
		// Deactivating first makes the reactivation run OnEnable again even when already shown, so
		// the update is registered afresh.
		gameObject.SetActive(false);
		constellationSprite.transform.localPosition = GetConstellationPos(id);
		constellationSprite.RemakeSprite(false, id, id.ToString());
		
		informStrSprite.Text = GetInformStr(id, val);
		
		_isCanClose = false;
		_count = 0;
		
		gameObject.SetActive(true);
	}
	public override void MyFixedUpdate ()
	{
		_count++;
		// Until 60 ticks have passed, OnClose is ignored.
		if(_count >= 60)
			_isCanClose = true;
	}
	
	public void OnClose(GameObject go)//Call by NGUI
	{
		if(_isCanClose)
			gameObject.SetActive(false);
	}
	
	Vector3 GetConstellationPos(int id)
	{
		switch(id)
		{
		case 0:
			return new Vector3(0, 5.8f, 0);
		case 1:
			return new Vector3(2.04f, 5.3f, 0);
		case 2:
			return new Vector3(3.52f, 3.84f, 0);
		case 3:
			return new Vector3(4.2f, 2.0f, 0);
		case 4:
			return new Vector3(3.86f, 0.05f, 0);
		case 5:
			return new Vector3(2.43f, -1.67f, 0);
		case 6:
			return new Vector3(0.1f, -2.51f, 0);
		case 7:
			return new Vector3(-2.07f, -1.96f, 0);
		case 8:
			return new Vector3(-3.59f, -0.22f, 0);
		case 9:
			return new Vector3(-4.14f, 1.72f, 0);
		case 10:
			return new Vector3(-3.43f, 3.76f, 0);
		case 11:
			return new Vector3(-1.86f, 5.27f, 0);
		}
		// Ids outside 0 to 11 put the sprite at the origin.
		return Vector3.zero;
	}
	string GetInformStr(int id, float val)
	{
		string key = "@LuckCardDesc" + id;
		if(Localization.Exists(key))
			return string.Format(Localization.Get(key), (val * 100));
		return string.Empty;
	}
}
