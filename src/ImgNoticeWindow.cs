/*
 * Shows a dated event banner popup in the lobby and runs the caller's callback once it closes.
 * ShowImgNotice skips opening when the day key saved in PlayerPrefs under "event" plus the stage
 * id matches today, and OnTapDontShow writes that key. _ShowImgNotice fills the period text and
 * swaps a placeholder texture for the banner once it arrives. Every close path ends in ShutDown,
 * which defers the stored callback.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections;

public class ImgNoticeWindow : SystemBackBase
{
	/// <summary>
	/// Pairs a DescendTimeTable with the same compulsion flag that ShowImgNotice takes.
	/// </summary>
	public class	ImgNoticeType
	{
		public DescendTimeTable	dtt;
		public bool				isCompulsion;

		public ImgNoticeType( DescendTimeTable	dtt_, bool isCompulsion_ ) : base()
		{
			dtt			 = dtt_;
			isCompulsion = isCompulsion_;
		}
	}

	public MySprite					bannerSprite;				// 제목
	public UISprite					checkSprite;
	public UILabel					periodLabel;				// 진행 기간
	
	public int						noticeId;
	
	private System.Action			_lobbyPopupCallback = null;


	void OnDestroy()
	{
		base.OnDestroy();
		
		DestroyLink.Play(this);
	}

	void OnEnable()
	{
		base.OnEnable();
		checkSprite.enabled = false;
	}

	public void	ShowImgNotice( DescendTimeTable dtt, bool isCompulsion, System.Action callback )
	{
		LobbyManager.Instance.buyResultBgObj.SetActive(false);
		_lobbyPopupCallback	= callback;
		noticeId = dtt.stageId;
		
		// Day key: CurTime is read as seconds since the Unix epoch and shifted nine hours, then
		// year, month and day are joined without zero padding.
		DateTime	now		= new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
		now					= now.Add( new TimeSpan( 0, 0, GameManager.Instance.CurTime ) );
		now					= now.AddHours( 9 );
		string		pngName = now.Year.ToString() + now.Month.ToString() + now.Day.ToString();
		string		saveStr = PlayerPrefs.GetString("event"+noticeId.ToString(), string.Empty );
		// A non-compulsory notice already dismissed today closes at once, and the callback still
		// runs through ShutDown.
		if( !isCompulsion && pngName.CompareTo( saveStr ) == 0 )
		{
			ShutDown();
			return;
		}
		gameObject.SetActive( true );
		_ShowImgNotice( dtt );
	}
	
	private void	_ShowImgNotice( DescendTimeTable dtt )
	{
		// The white placeholder shows until the download returns; Awake is re-run and
		// SetRenderQueue is disabled then enabled so their setup runs again with the new texture.
		bannerSprite.spriteMaterial.mainTexture	= Resources.Load( "Lobby/white" ) as Texture2D;
		bannerSprite.Awake();
	
		SetRenderQueue	renderQueue		= bannerSprite.GetComponent<SetRenderQueue>();
		renderQueue.enabled				= false;
		renderQueue.enabled				= true;
		
			StringBuilder sb = new StringBuilder();
			// 2400 hours or more shows a generic localized label; otherwise the end is start plus
			// continueHour minus one minute, so 10:00 with 24 hours reads as next day 09:59.
			if( dtt.continueHour >= 2400 )
				sb.Append(Localization.Get("@Notice"));
			else
			{
				sb.Append(dtt.startTime.Month.ToString());
				sb.Append(".");
				sb.Append(dtt.startTime.Day.ToString());
				sb.Append("(");
				sb.Append(GetDayOfWeek((int)dtt.startTime.DayOfWeek));
				sb.Append(") ");
				sb.Append(dtt.startTime.Hour.ToString("00"));
				sb.Append(":");
				sb.Append(dtt.startTime.Minute.ToString("00"));
				sb.Append(" ~ ");
				DateTime a = dtt.startTime.AddHours((double)dtt.continueHour);
				a = a.AddMinutes(-1d);
				sb.Append(a.Month.ToString());
				sb.Append(".");
				sb.Append(a.Day.ToString());
				sb.Append("(");
				sb.Append(this.GetDayOfWeek((int)a.DayOfWeek));
				sb.Append(") ");
				sb.Append(a.Hour.ToString("00"));
				sb.Append(":");
				sb.Append(a.Minute.ToString("00"));
			}
				periodLabel.text = sb.ToString();

		BannerTextureManager.Instance.GetTexture( dtt.stageId+".png", (tex)=>{
			// A missing texture leaves the placeholder and its size unchanged.
			if( tex == null )
			{	
				return;
			}
			bannerSprite.spriteMaterial.mainTexture	= tex;
			
			bannerSprite.spriteSize.x	= bannerSprite.spriteMaterial.mainTexture.width;
			bannerSprite.spriteSize.y	= bannerSprite.spriteMaterial.mainTexture.height;
			bannerSprite.Awake();
			
			renderQueue.enabled			= false;
			renderQueue.enabled			= true;
			});
	}
	
	public void ShutDown()
	{
		// The callback is queued with a 0.01 second delay instead of being called inside this
		// method.
		Invoke("CallNext", 0.01f);
		gameObject.SetActive( false );
	}
	
	private void CallNext()
	{
		if( _lobbyPopupCallback != null )
			_lobbyPopupCallback();
	}
		
	public void Connect()
	{
		StartCoroutine(MainLobby.Instance.mainWindow._GetConnectUrl( noticeId ));
	}

	public void OnTapDontShow( int eventId )
	{
		// The key is stored under eventId, so it only suppresses ShowImgNotice when the caller
		// passes the same stage id; the 0.25 second wait keeps the check mark visible.
		checkSprite.enabled = true;
		// 이미지 이름 생성
		DateTime	now		= new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
		now					= now.Add( new TimeSpan( 0, 0, GameManager.Instance.CurTime ) );
		now					= now.AddHours( 9 );
		string		pngName = now.Year.ToString() + now.Month.ToString() + now.Day.ToString();
		PlayerPrefs.SetString("event"+eventId.ToString(), pngName );
		StartCoroutine( _DelayShutDown(0.25f));
	}
	
	IEnumerator _DelayShutDown( float timer)
	{
		yield return new WaitForSeconds(timer);
		ShutDown();
	}

	private string GetDayOfWeek(int dayOfWeek)
	{
		// DayOfWeek values run from 0 (Sunday) to 6; a missing key falls back to the key for 0.
		if (Localization.Exists("@WeekDay" + dayOfWeek))
		{
			return Localization.Get("@WeekDay" + dayOfWeek);
		}
		return Localization.Get("@WeekDay0");
	}
}
