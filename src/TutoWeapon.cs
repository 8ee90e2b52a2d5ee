/*
 * Guided weapon-equip tutorial, built like the magic one: Awake prepares the texts, the tutoring
 * flag and the hidden spotlight, Start runs the TutoWeapon dialog, and the first dialog start
 * callback triggers TutorialStart. After an equip it records completion and switches the callback
 * to HighlightHelpButton, which lights the help button and refuses all clicks until a touch comes
 * after 1.5 seconds, then advances the dialog.
 */
using UnityEngine;
using System.Collections;

public class TutoWeapon : MonoBehaviour
{
    private DialogManager dialogMng;
    private SpotLightImage _spotLight;

    private System.Action tutoStartCallback;

    private Coroutine spotlightingAnim;

    private void OnDestroy()
    {
        if( GameManager.Instance != null ) {
            GameManager.Instance.isTutoring = false;
        }
    }

    private void NextDialog()
    {
        dialogMng.IsTutorialFin = true;
    }

    // Use this for initialization
    void Awake()
    {
        Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset, true);
        dialogMng = DialogManager.GetManager();
        dialogMng.TutoStartCallback = (string[] values) => {
            if( tutoStartCallback != null ) {
                tutoStartCallback();
            }
        };

        GameManager.Instance.isTutoring = true;
        if( _spotLight == null ) {
            _spotLight = LobbyManager.Instance.GetSpotLightImage();
        }
        _spotLight.StaticMove(Vector3.zero, new Vector3(1920f, 1920f, 1f));
        _spotLight.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        dialogMng.RunDialogs("TutoWeapon", DialogFinished);

        tutoStartCallback = TutorialStart;
    }

    public void TutorialStart()
    {
        UIEventTrigger.clickAction += LeadToEquipWeapon;
        WeaponLobby.Instance.equipAction += EquipedWeapon;

        var target = WeaponLobby.Instance.weaponWindow.udp2.transform;
        spotlightingAnim = StartCoroutine( this.SpotLighting( target, new Vector3(-30f, 190f, 0f), new Vector2(250f, 250f) ) );
    }

    /// <summary>
    /// Only OnClickWeapon, OnClickLinkWeapon and OnEquipInWeaponInform set isOk to true; press and
    /// release leave it false without a message, and any other name leaves it false and shows the
    /// equip-weapon popup.
    /// </summary>
    private void LeadToEquipWeapon(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        isOk = false;
        // A click reported without a method name is refused before any comparison is made.
        if( methodName == null ) {
            return;
        }

        if( methodName.Equals("OnPressWeapon") ) {
        }
        else if( methodName.Equals("OnReleaseWeapon") ) {
        }
        else if( methodName.Equals("OnClickWeapon") ) {
            isOk = true;

            // Stops the slot tracking before the fixed move, so the loop cannot pull the light
            // back over the slot.
            StopCoroutine(spotlightingAnim);
            spotlightingAnim = null;

            if( _spotLight != null ) {
                _spotLight.AnimateMove(new Vector3(520f, -35f, 0f), new Vector3(475f, 160f, 1f), false);
            }
        }
        else if( methodName.Equals("OnClickLinkWeapon") ) {
            isOk = true;
        }
        else if( methodName.Equals("OnEquipInWeaponInform") ) {
            isOk = true;

            if( _spotLight != null ) {
                _spotLight.AnimateMove(new Vector3(-830f, 47f, 0f), new Vector3(240f, 240f, 1f), false);
            }
        }
        else {
            LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_EquipWeapon"), 45);
        }
    }

    public void EquipedWeapon(ref bool isOk, int idx)
    {
        isOk = true;
        UIEventTrigger.clickAction -= LeadToEquipWeapon;
        WeaponLobby.Instance.equipAction -= EquipedWeapon;
        StartCoroutine(_UpdateTutoLevel());
    }

    IEnumerator _UpdateTutoLevel()
    {
        // Adds 0x80000000, the bit TutorialManager tests for the weapon tutorial.
        var updateVal = PlayerData.Instance.tutoLevel + 0x80000000;
        yield return ConnectServer.Instance.WaitUpdateTutoLevel(updateVal);

        NextDialog();
        // Set after NextDialog, so the dialog manager's next start callback runs the help-button
        // step instead of TutorialStart again.
        tutoStartCallback = HighlightHelpButton;
    }

    public void HighlightHelpButton()
    {
        _spotLight.AnimateMove(new Vector3(-410f, 475f, 0f), new Vector3(175f, 130f, 1f), false);

        UIEventTrigger.clickAction += BlockClickEvent;

        StartCoroutine( ReleaseBlock() );
    }

    IEnumerator ReleaseBlock()
    {
        var accuTime = 0f;
        while( true ) {
            yield return null;

            int nowTouchCount = 0;
            nowTouchCount = Input.touchCount;

            // Time is checked before it is added, and each pass first waits a frame, so the block
            // lifts on the first frame with a touch after 1.5 seconds have accumulated; earlier
            // touches do nothing.
            if( accuTime >= 1.5f && nowTouchCount > 0 ) break;

            accuTime += Time.deltaTime;
        }

        Conversation7();
    }

    void Conversation7()
    {
        // Removes the click block before the dialog moves on.
        UIEventTrigger.clickAction -= BlockClickEvent;
        NextDialog();
    }

    public void DialogFinished()
    {
        Destroy(this.gameObject);

        _spotLight.AnimateMove(new Vector3(0f, 0f, 0f), new Vector2(2200f, 2200f), true);
    }

    private IEnumerator SpotLighting(Transform target, Vector3 offset, Vector3 size)
    {
        while( true ) {
            _spotLight.AnimateMove(target.position*16f + offset, size, false);

            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Refuses every click while it is hooked, and shows no popup.
    /// </summary>
    private void BlockClickEvent(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        isOk = false;
    }
}
