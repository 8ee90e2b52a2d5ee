/*
 * Guided magic-equip tutorial. Awake loads the tutorial texts, sets the tutoring flag, and parks
 * the shared spotlight full-size and hidden; Start runs the TutoMagic dialog. When the dialog
 * manager raises its start callback, TutorialStart hooks a click filter and the equip event; an
 * equip unhooks both, records completion on the server and advances the dialog, whose end destroys
 * this object.
 */
using UnityEngine;
using System.Collections;

public class TutoMagic : MonoBehaviour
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

        _spotLight = null;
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
        // The lambda defers to the tutoStartCallback field, so whatever the field holds when the
        // dialog fires is what runs; the field stays null until Start sets it.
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
        dialogMng.RunDialogs("TutoMagic", DialogFinished);

        tutoStartCallback = TutorialStart;
    }

    public void TutorialStart()
    {
        UIEventTrigger.clickAction += LeadToEquipMagic;
        ArtifactLobby.Instance.equipAction += EquipedMagic;

        var target = ArtifactLobby.Instance.artifactWindow.udp2.transform;
        spotlightingAnim = StartCoroutine( this.SpotLighting( target, new Vector3(-60f, 177.5f, 0f), new Vector2(250f, 250f) ) );
    }

    /// <summary>
    /// Only OnClickArtifact, OnClickLinkArtifact and OnEquipInArtifactInform set isOk to true;
    /// press and release leave it false without a message, and any other name leaves it false and
    /// shows the equip-magic popup.
    /// </summary>
    private void LeadToEquipMagic(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        print(methodName);
        isOk = false;
        if( methodName.Equals("OnPressArtifact") ) {
        }
        else if( methodName.Equals("OnReleaseArtifact") ) {
        }
        else if( methodName.Equals("OnClickArtifact") ) {
            isOk = true;

            // Stops the slot-tracking loop first, so the loop cannot pull the spotlight back over
            // the slot after the fixed move below.
            StopCoroutine(spotlightingAnim);
            spotlightingAnim = null;
            _spotLight.AnimateMove(new Vector3(520f, -35f, 0f), new Vector3(475f, 160f, 1f), false);
        }
        else if( methodName.Equals("OnClickLinkArtifact") ) {
            isOk = true;
        }
        else if( methodName.Equals("OnEquipInArtifactInform") ) {
            isOk = true;

            _spotLight.AnimateMove(new Vector3(-555f, -380f, 0f), new Vector3(620f, 300f, 1f), false);
        }
        else {
            LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_EquipMagic"), 45);
        }
    }

    public void EquipedMagic(ref bool isOk, int idx)
    {
        isOk = true;
        UIEventTrigger.clickAction -= LeadToEquipMagic;
        ArtifactLobby.Instance.equipAction -= EquipedMagic;
        StartCoroutine(_UpdateTutoLevel());
    }

    IEnumerator _UpdateTutoLevel()
    {
        // Adds 0x40000000, the bit TutorialManager checks for this tutorial; for example, a level
        // of 10 becomes 0x4000000A.
        var updateVal = PlayerData.Instance.tutoLevel + 0x40000000;
        yield return ConnectServer.Instance.WaitUpdateTutoLevel(updateVal);
        NextDialog();
    }

    public void DialogFinished()
    {
        // Destroy takes effect at the end of the frame, so the spotlight call below still runs
        // before OnDestroy clears isTutoring.
        Destroy(this.gameObject);

        _spotLight.AnimateMove(new Vector3(0f, 0f, 0f), new Vector2(2200f, 2200f), true);
    }

    private IEnumerator SpotLighting(Transform target, Vector3 offset, Vector3 size)
    {
        while( true ) {
            // Re-aims every 0.25 seconds so the light follows the target; a target at (2, -1, 0)
            // gives (-28, 161.5, 0).
            _spotLight.AnimateMove(target.position*16f + offset, size, false);

            yield return new WaitForSeconds(0.25f);
        }
    }
}
