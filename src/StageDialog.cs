/*
 * Runs a stage's story dialogs by key: "Stage{StageID}_Start" and then "_Clear" or "_Fail". The
 * start dialog runs only when the game is not loading into play and StageID is above the player's
 * highest stage, and stages above 100 also get a skip button. A "StartWave" start callback makes
 * the dialog wait for the next wave event and then advance after the given number of seconds. A
 * game over picks the clear or fail dialog 2.5 s later.
 */
using System;
using System.Collections;
using UnityEngine;

public class StageDialog : MonoBehaviour
{
	private DialogManager dialogMng;
	private float waitTime;
	private int isClear;

	public int StageID { get; set; }

	public void NextDialog()
	{
		dialogMng.IsTutorialFin = true;
	}

	void Awake()
	{
		dialogMng = DialogManager.GetManager();
		dialogMng.TutoStartCallback = (values) =>
		{
			if (values[0].Equals("StartWave"))
			{
				PlayManager.Instance.ac_np_waveBonus += StartWave;
				// float.Parse throws if values[1] is not a number.
				waitTime = float.Parse(values[1]);
			}
		};
	}

	IEnumerator Start()
	{
		PlayManager.Instance.ac_np_GameOverBonus += Finish;
		yield return null;

		if (!GameManager.Instance.isLoadingIngame && StageID > PlayerData.Instance.GetMyMaxStageLevel())
		{
			if (dialogMng.RunDialogs("Stage" + StageID + "_Start", null))
			{
				if (StageID > 100)
				{
					dialogMng.ConversationBoxObj.skipAction += SkipDialog;
					dialogMng.ConversationBoxObj.skipButtonObj.SetActive(true);
				}
			}
		}
	}

	private void StartWave(int a, int b)
	{
		PlayManager.Instance.ac_np_waveBonus -= StartWave;
		StartCoroutine(_StartWave());
	}

	private IEnumerator _StartWave()
	{
		yield return new WaitForSeconds(waitTime);
		NextDialog();
	}

	public void SkipDialog(GameObject go)
	{
		PlayManager.Instance.ac_np_waveBonus -= StartWave;
		dialogMng.ForceFinish();
	}

	public void Finish(int data)
	{
		isClear = data;
		Invoke("Finish2", 2.5f);
	}

	private void Finish2()
	{
		bool check = false;

		// Any positive value counts as a clear, and zero or below runs the fail dialog.
		if (isClear > 0)
		{
			check = dialogMng.RunDialogs("Stage" + StageID + "_Clear", null);
		}
		else
		{
			check = dialogMng.RunDialogs("Stage" + StageID + "_Fail", null);
		}

		if(check && StageID > 100)
		{
			dialogMng.ConversationBoxObj.skipAction += FinishGame;
			dialogMng.ConversationBoxObj.skipButtonObj.SetActive(true);
		}
	}

	public void FinishGame(GameObject go)
	{
		dialogMng.ForceFinish();
	}
}
