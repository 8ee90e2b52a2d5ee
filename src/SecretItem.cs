/*
 * One secret item slot: a crafting gauge, plus press handling that shows item info on a hold and
 * opens the equip dialog on a tap. Show(inform) displays an owned item whose gauge tracks
 * startTimeFrame to endTimeFrame against PlayManager.TimerFrame. Show(int) displays an item in
 * use, with no timer. MyFixedUpdate refreshes the gauge each tick and, while the slot is pressed,
 * shows info after 30 ticks, or at once in the in-use mode. ShowInform clears the pressed flag, so
 * a release after a long hold does not open the equip dialog.
 */
using UnityEngine;

public class SecretItem : FixedUpdateBase
{
    public SecretShopManager.HavingItemInform havingItemInform;

    public RadialGageSprite gageSprite;
    public UICharacterSprite iconSprite;
    public GameObject showMakingObj;

    // Touch관련
    int _count = 0;
    
    // 구매한 아이템인지 확인하기 위함.
    // 인벤토리에서 쓰는 아이템이면 true
    bool _isUsing = false;

    /// <summary>
    /// 터치 할 시 정보 보여주기
    /// </summary>
    bool _isTouched = false;

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    void UpdateTimer()
    {
        // Show(int) stores null start and end frames, so this guard keeps them from being read.
        if (_isUsing == true)
            return;

        int remainFrame = havingItemInform.endTimeFrame.Value - PlayManager.Instance.TimerFrame;
        if (remainFrame > 0)
        {
            int remainTime = havingItemInform.endTimeFrame.Value - havingItemInform.startTimeFrame.Value;
            // The gauge is remaining over total: start 100, end 400 and timer 250 give 150 / 300 =
            // 0.5.
            gageSprite.UpdateGage(((float)remainFrame / (float)remainTime));
        }
        else
        {
            if (showMakingObj.activeSelf == true)
                showMakingObj.SetActive(false);
            gageSprite.UpdateGage(0f);
        }
    }

    public override void MyFixedUpdate()
    {
        UpdateTimer();

        if(_isTouched == true)
        {
            if(_isUsing == true)
            {
                ShowInform();
                return;
            }
            
            _count++;
            // _count grows once per tick while the slot is held, so the info appears on the 31st
            // tick.
            if (_count > 30)
            {
                ShowInform();
                return;
            }
        }
    }

    public void Show(SecretShopManager.HavingItemInform havingItemInform_)
    {
        _isUsing = false;
        havingItemInform = havingItemInform_;

        iconSprite.RemakeSprite(false, havingItemInform.id.Value, GameManager.Instance.s_CharacNames[havingItemInform.id.Value]);

        this.gameObject.SetActive(true);
        int remainFrame = havingItemInform.endTimeFrame.Value - PlayManager.Instance.TimerFrame;
        if (remainFrame > 0)
        {
            showMakingObj.SetActive(true);
        }
        else
        {
            showMakingObj.SetActive(false);
        }
        UpdateTimer();
    }

	public void Show( int itemId )
	{
		_isUsing = true;
		havingItemInform = new SecretShopManager.HavingItemInform(new MySecurityInt(itemId, MySecurity.MySecurityType.none), null, null);
		
		iconSprite.RemakeSprite(false, itemId, GameManager.Instance.s_CharacNames[itemId]);
		
		this.gameObject.SetActive(true);
		
		if (showMakingObj.activeSelf == true)
			showMakingObj.SetActive(false);
		gageSprite.UpdateGage(0f);
	}

    public void PressHavingSecretItem(GameObject button)
    {
        // Only a finished or in-use item can be pressed; an item still crafting shows an alert
        // instead.
        if (havingItemInform.endTimeFrame != null)
        {
            int remainFrame = havingItemInform.endTimeFrame.Value - PlayManager.Instance.TimerFrame;
            if (remainFrame > 0)
            {
                EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCraftYet"), null);
                return;
            }
        }

        _isTouched = true;
    }

    public void ReleaseHavingSecretItem(GameObject button)
    {
        // This is still true only if ShowInform did not run during the hold, that is, on a tap.
        if (_isTouched == true)
            Singleton<SecretShopManager>.Instance.equipWindow.Show(this);

        _isTouched = false;
        _count = 0;
        PlayManager.Instance.showSkillInform.gameObject.SetActive(false);
    }

    void ShowInform()
    {
        _isTouched = false;
        
        string hyperText = GameManager.Instance.GetCharacName(havingItemInform.id.Value);
        string infoText = PlayManager.Instance.GetShopItemInformStr(havingItemInform.id.Value);
        if (_isUsing == true)
        {
            PlayManager.Instance.showSkillInform.ShowInform(hyperText, infoText);
        }
        else
        {
            PlayManager.Instance.showSkillInform.ShowInform(hyperText, string.Format(Localization.Get("@SecretInformText"), infoText));
        }
    }
}
