/*
 * Shows a crafted item's icon and a notice with its predicted crafting time, then pulses the
 * pressed button and removes the notice a few seconds later. Icons come from a pool that grows by
 * one when every existing icon is active. Notice ids are tracked in _noticeIds, so a new notice or
 * PlayManager's load-complete event can delete the notices still on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowMakeSecretItem : MonoBehaviour
{
    private GameObject _iconSprite;
    private UICharacterSprite[] _iconSprites;
    private int _displayId;
    private int _showCount;
    private List<int> _noticeIds; // 지금 표시 중인 Notice의 ID를 저장.

    void Awake()
    {
        _noticeIds = new List<int>();
        this._iconSprite = Resources.Load("Play/SecretShop/ShowMakeSecretItemIcon") as GameObject;
        this._iconSprites = new UICharacterSprite[0];
        PlayManager.Instance.loadCompAction += ResetDisplayWhenLoad;
    }

    // loadCompAction 과 연결...
    private void ResetDisplayWhenLoad() {
        // The id list is left as it is here, because each _CloseNotice removes its own id when it
        // finishes.
        for (int i = 0; i < this._noticeIds.Count; ++i) {
            Singleton<DisplayManager>.Instance.DelDisplay(this._noticeIds[i]);
        }
    }

    private UICharacterSprite FindRestSprite()
    {
        for (int i=0; i<_iconSprites.Length; ++i)
        {
            if (!_iconSprites[i].gameObject.activeSelf)
            {
                return _iconSprites[i];
            }
        }
        // With no free icon, the array is copied into one a slot longer, and a new icon
        // instantiated under this object fills the last slot.
        UICharacterSprite[] newIconSprites = new UICharacterSprite[_iconSprites.Length + 1];
        for (int i=0; i<_iconSprites.Length; ++i)
        {
            newIconSprites[i] = _iconSprites[i];
        }
        GameObject newGO = (GameObject)GameObject.Instantiate(_iconSprite);
        newGO.transform.parent = this.transform;
        newIconSprites[newIconSprites.Length-1] = newGO.GetComponent<UICharacterSprite>();
        _iconSprites = newIconSprites;
        return newIconSprites[newIconSprites.Length-1];
    }

    /**
     * 표시할 캐릭터 ID, 화면에 표시된 버튼의 오브젝트를 매개변수로 넣어줍니다. 
     */
    public void Show(int itemId, GameObject buttonObj)
    {
        UICharacterSprite uChaSprite = FindRestSprite();
        uChaSprite.gameObject.SetActive(true);
        uChaSprite.RemakeSprite(false, itemId, GameManager.Instance.s_CharacNames[itemId]);
        
        int seconds = Singleton<SecretShopManager>.Instance.GetNeedTimerFrame(itemId, 0);
        // The frame count is divided by 60 for seconds, then split into minutes and remaining
        // seconds: 5430 gives 90 seconds, shown as 1 minute and 30 seconds.
        seconds /= 60;
        int minite = seconds/60;
        List<string> an = new List<string>(2);
        if ( minite > 0 )
        {
            an.Add(string.Format(Localization.Get("@TimeMin"), minite)); 
            seconds %= 60;
        }
        // After the modulo, or with no whole minute, seconds is always under 60, so the seconds
        // part is always included, even when it is 0.
        if ( seconds < 60 )
        {
            an.Add(string.Format(Localization.Get("@TimeSec"), seconds));
        }
        string strTimeText = string.Join(" ", an.ToArray());

        string intr = string.Format(Localization.Get("@CraftPredictTimeText"), GameManager.Instance.GetCharacName(itemId), strTimeText);
        // 객체가 이미 없어질 수도 있으니, 예외처리
        if (PlayManager.Instance != null)
        {
            int displayId = Singleton<DisplayManager>.Instance.DisplayNotice(intr, 30, 0);
            // The coroutine runs on PlayManager rather than on this object.
            PlayManager.Instance.StartCoroutine(_CloseNotice(buttonObj, displayId));
        }
        this.gameObject.SetActive(true);
    }

    IEnumerator _CloseNotice(GameObject buttonObj, int id)
    {
        // A negative id means no notice was shown, so nothing is tracked or animated.
        if (id < 0) yield break;
        int count;
        for (int i=0; i<_noticeIds.Count; ++i)
        {
            // Earlier notices are deleted so that only the newest stays on screen.
            Singleton<DisplayManager>.Instance.DelDisplay(this._noticeIds[i]);
        }
        _noticeIds.Add(id);

        yield return new WaitForSeconds(1f);
        Transform buttonTf = buttonObj.transform;
        // The button grows to 1.10 over ten fixed steps and shrinks back over ten more; the notice
        // then stays two more seconds before it is deleted.
        for (count = 1; count <= 10; count++)
        {
            yield return new WaitForFixedUpdate();
            buttonTf.localScale = Vector3.one * (1.0f + 0.01f * count);
        }
        for (count = 9; count >= 0; count--)
        {
            yield return new WaitForFixedUpdate();
            buttonTf.localScale = Vector3.one * (1.0f + 0.01f * count);
        }
        buttonTf.localScale = Vector3.one;
        yield return new WaitForSeconds(2f);
        Singleton<DisplayManager>.Instance.DelDisplay(id);
        _noticeIds.Remove(id);
    }
}
