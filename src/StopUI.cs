using UnityEngine;

public class StopUI : MonoBehaviour
{
	/// <summary>
	/// The hp on icon.
	/// </summary>
	public GameObject hpOnIcon;

	/// <summary>
	/// The hp off icon.
	/// </summary>
	public GameObject hpOffIcon;

	/// <summary>
	/// The damage on icon.
	/// </summary>
	public GameObject damageOnIcon;

	/// <summary>
	/// The damage off icon.
	/// </summary>
	public GameObject damageOffIcon;

	/// <summary>
	/// The low spec on icon.
	/// </summary>
	public GameObject lowSpecOnIcon;

	/// <summary>
	/// The low spec off icon.
	/// </summary>
	public GameObject lowSpecOffIcon;	

	/// <summary>
	/// The auto skip icon.
	/// </summary>
	public GameObject autoSkipIcon;

	/// <summary>
	/// The auto icon.
	/// </summary>
	public GameObject autoIcon;

	/// <summary>
	/// The no weapon inform object.
	/// </summary>
	public GameObject noWeaponInformObj;

	/// <summary>
	/// The special rule sprite.
	/// </summary>
	public UICharacterSprite specialRuleSprite;

	/// <summary>
	/// The confirm to go main popup.
	/// </summary>
	public GameObject confirmToGoMainPopup;

	/// <summary>
	/// The auto GameObject.
	/// </summary>
	GameObject autoObj;

	/// <summary>
	/// Settings the start.
	/// </summary>
	public void SettingStart()
	{
		// Hp_UI
		OnHp( !PlayManager.Instance.isHpOff );

		// Damage_UI
		if ( PlayerPrefs.GetInt("isDamageOn", 0) == 1 )
		{
			PlayManager.Instance.isDamageOn = true;
		}
		else
		{
			PlayManager.Instance.isDamageOn = false;
		}

		// Low_UI
		if ( PlayerPrefs.GetInt("isLowSpec", 0) == 1 )
		{
			DefineManager.IsIgnorePlayEffect = true;
		}
		else
		{
			DefineManager.IsIgnorePlayEffect = false;
		}
		
		// Re-saves each setting to PlayerPrefs and syncs the icons with the values just loaded.
		OnDamage(PlayManager.Instance.isDamageOn);
		OnMode(DefineManager.IsIgnorePlayEffect);

		OnAutoSkip(PlayManager.Instance.isAutoSkip);
		OnAuto(PlayManager.Instance.isAuto);
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable() 
	{
		// Opening this menu pauses play and closing it resumes, so showing or hiding this object
		// is what pauses the game.
		PlayManager.Instance.PauseGame();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable() 
	{
		// PlayManager may already be gone when the scene unloads.
		if(PlayManager.Instance != null)
		{
			PlayManager.Instance.ResumeGame();
		}
	}

	/// <summary>
	/// Ons the hp.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void OnHp( bool isOn )
	{
		if ( isOn )
		{
			hpOnIcon.SetActive( true );
			hpOffIcon.SetActive( false );
		}
		else
		{
			hpOnIcon.SetActive( false );
			hpOffIcon.SetActive( true );
		}
	}

	/// <summary>
	/// Ons the damage.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void OnDamage( bool isOn )
	{
		if ( isOn )
		{
			damageOnIcon.SetActive( true );
			damageOffIcon.SetActive( false );

			PlayerPrefs.SetInt( "isDamageOn" ,1 );
		}
		else
		{
			damageOnIcon.SetActive( false );
			damageOffIcon.SetActive( true );

			PlayerPrefs.SetInt( "isDamageOn", 0 );
		}
	}

	/// <summary>
	/// Ons the mode.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void OnMode( bool isOn )
	{
		if ( isOn )
		{
			lowSpecOnIcon.SetActive( true );
			lowSpecOffIcon.SetActive( false );

			PlayerPrefs.SetInt( "isLowSpec" ,1 );
		}
		else
		{
			lowSpecOnIcon.SetActive( false );
			lowSpecOffIcon.SetActive( true );

			PlayerPrefs.SetInt( "isLowSpec", 0 );
		}
	}
	
	/// <summary>
	/// Raises the auto skip event.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void OnAutoSkip( bool isOn )
	{
		if( isOn )
		{
			autoSkipIcon.SetActive( true );
			PlayManager.Instance.ShowSkipButton();			
		}
		else
		{
			autoSkipIcon.SetActive( false );
		}
	}

	/// <summary>
	/// Raises the auto event.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void OnAuto( bool isOn )
	{
		if( isOn )
		{
			autoIcon.SetActive( true );
			// At most one AutoManager object exists; turning auto off destroys it.
			if ( autoObj == null )
			{
				autoObj = new GameObject();
				autoObj.AddComponent<AutoManager>();
			}
		}
		else
		{
			autoIcon.SetActive( false );

			if ( autoObj != null )
			{
				Destroy( autoObj );
				autoObj = null;
			}
		}
	}

	public void ShowConfirmToGoMainPopup()
	{
		confirmToGoMainPopup.SetActive(true);
	}

	public void ShutdownConfirmToGoMainPopup()
	{
		confirmToGoMainPopup.SetActive(false);
	}

	public void OnShowWeaponInform(GameObject button)
	{
		PlayManager.Instance.playUI.weaponInformWindow.SetActive(true);
	}
}
