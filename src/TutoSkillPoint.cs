/*
 * Skill-point tutorial. Awake sets the tutoring flag and Start runs the TutoSkillPoint dialog.
 * When the dialog finishes, 0x20000000, the bit TutorialManager tests, is added to the tutorial
 * level, and the server update is awaited before the object destroys itself and clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutoSkillPoint : MonoBehaviour
{
    private void OnDestroy()
    {
        if( GameManager.Instance != null ) {
            GameManager.Instance.isTutoring = false;
        }
    }

    // Use this for initialization
    void Awake()
    {
        GameManager.Instance.isTutoring = true;
    }

    // Use this for initialization
    void Start()
    {
        DialogManager.GetManager().RunDialogs("TutoSkillPoint", DialogFinished);
    }

    public void DialogFinished()
    {
        StartCoroutine(_UpdateTutoLevel());

    }

    IEnumerator _UpdateTutoLevel()
    {
        var updateVal = PlayerData.Instance.tutoLevel + 0x20000000;
        yield return ConnectServer.Instance.WaitUpdateTutoLevel(updateVal);
        Destroy(this.gameObject);
    }

}
