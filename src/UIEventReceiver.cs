using UnityEngine;

public class UIEventReceiver : Singleton<UIEventReceiver>
{
	/// <summary>
	/// Raises the show memory event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShowMemory(GameObject button)
	{
		GameManager.Instance.PrintAllTextures();
	}

	public void OnShowSpecialInform(GameObject button)
	{
		SpecialStageManager.Instance.showSpecialInformItem.ShowSpecialInform();
	}

	/// <summary>
	/// Raises the sell event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnSell(GameObject button)
	{
		if (PlayManager.Instance.focusingCharac != null)
		{
			PlayManager.Instance.focusingCharac.Sell(false);
		}
	}

	/// <summary>
	/// Raises the store event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnStore(GameObject button)
	{
		if (PlayManager.Instance.focusingCharac != null)
		{
			PlayManager.Instance.focusingCharac.Store();
		}
	}

	/// <summary>
	/// Raises the move event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnMove(GameObject button)
	{
		PlayManager.Instance.CompulsionMove();
	}

	/// <summary>
	/// Raises the skill inform event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnSkillInform(GameObject button)
	{
		PlayManager.Instance.characUI.ShowSkillInform(button.GetComponent<ID>().id);		
	}

	/// <summary>
	/// Raises the shut down skill inform event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShutDownSkillInform(GameObject button)
	{
		PlayManager.Instance.ShutDownSkillInform();
	}

	public void OnWeaponInform(GameObject button)
	{	
		PlayManager.Instance.ShowWeaponInform();
	}

	/// <summary>
	/// Raises the buff inform event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnBuffInform(GameObject button)
	{
		PlayManager.Instance.statusUI.ShowBuffInform(button.GetComponent<ID>().id);
	}
	
	/// <summary>
	/// Raises the shut down buff inform event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShutDownBuffInform(GameObject button)
	{
		PlayManager.Instance.statusUI.ShutDownBuffInform();
	}

	/// <summary>
	/// Raises the compose event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnCompose(GameObject button)
	{
		PlayManager.Instance.ComposeCharacters(button.GetComponent<ID>().id);
	}

	/// <summary>
	/// Raises the stop event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnStop(GameObject button)
	{
		PlayManager.Instance.GameStop();
	}

	/// <summary>
	/// Raises the continue event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnContinue(GameObject button)
	{
		PlayManager.Instance.GameContinue();
	}

	/// <summary>
	/// Raises the exit game event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnExitGame(GameObject button)
	{		
		PlayManager.Instance.SaveGameAndQuitGame();
	}

	/// <summary>
	/// Raises the go main event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnGoMain(GameObject button)
	{
		PlayManager.Instance.GoToLobby();
	}

	/// <summary>
	/// Raises the x2 event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnX2(GameObject button)
	{
		// Speed-up is ignored in PvP.
		if(DefineManager.IsPvp)
		{
			return;
		}
			
		PlayManager.Instance.OnX2(button);
	}

	/// <summary>
	/// Raises the HP event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnHp(GameObject button)
	{
		// Id 0 on these buttons means "turn on"; any other id means "turn off".
		if(button.GetComponent<ID>().id == 0)
		{
			PlayManager.Instance.OnHp(true);
		}
		else
		{
			PlayManager.Instance.OnHp(false);
		}
	}

	/// <summary>
	/// Raises the mode event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnMode(GameObject button)
	{
		if(button.GetComponent<ID>().id == 0)
		{
			PlayManager.Instance.OnMode(true);
		}
		else
		{
			PlayManager.Instance.OnMode(false);
		}		
	}

	/// <summary>
	/// Raises the damage event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnDamage(GameObject button)
	{
		if(button.GetComponent<ID>().id == 0)
		{
			PlayManager.Instance.OnDamage(true);
		}
		else
		{
			PlayManager.Instance.OnDamage(false);
		}
	}

	/// <summary>
	/// Raises the auto skip event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnAutoSkip(GameObject button)
	{
		// The button stores its next state in its ID and flips it after each press, so the ID must
		// start in step with the actual setting.
		if(button.GetComponent<ID>().id == 0)
		{
			PlayManager.Instance.OnAutoSkip(true);			
			button.GetComponent<ID>().id = 1;
		}
		else
		{
			PlayManager.Instance.OnAutoSkip(false);			
			button.GetComponent<ID>().id = 0;
		}
	}

	/// <summary>
	/// Raises the auto event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnAuto(GameObject button)
	{
		if(button.GetComponent<ID>().id == 0)
		{
			PlayManager.Instance.OnAuto(true);			
			button.GetComponent<ID>().id = 1;
		}
		else
		{
			PlayManager.Instance.OnAuto(false);			
			button.GetComponent<ID>().id = 0;
		}
	}

	public void OnArrangeField(GameObject button)
	{
		for(int i = 0; i < CharacManager.Instance.characList.Count; ++i)
		{
			Character character = CharacManager.Instance.characList[i];
			// Stores every unit of grade 1 or lower from the field.
			if( character.grade <= 1 )
			{
				character.Store();
			}
		}
	}
	
	/// <summary>
	/// Raises the fast forward event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnFastForward(GameObject button)
	{
		PlayManager.Instance.OnFastForward();
	}

	/// <summary>
	/// Raises the show compose detail event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShowCharacInform(GameObject button)
	{		
		ComposeChartManager.Instance.ShowCharacInform(button.GetComponent<ComposeIcon>().id);
	}

	public void OnTrackingCharac(GameObject button)
	{
		// The tapped icon's id is the index, and the last sibling icon's id gives the character
		// being tracked, so that icon must stay last under the parent.
		int childIndex = button.GetComponent<ComposeIcon>().id;
		Transform icons = button.transform.parent;
		Transform lastChild = icons.GetChild(icons.childCount - 1);
		int lastChildId = lastChild.GetComponent<ComposeIcon>().id;

		ComposeChartManager.Instance.Find( lastChildId, childIndex);
	}

	/// <summary>
	/// Raises the exit compose chart event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnExitComposeChart(GameObject button)
	{
		ComposeChartManager.Instance.ShutDownComposeChart();
	}

	/// <summary>
	/// Raises the show compose chart event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShowComposeChart(GameObject button)
	{
		ComposeChartManager.Instance.ShowComposeChart();
	}

	/// <summary>
	/// Raises the show grade compose chart event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShowGradeComposeChart(GameObject button)
	{
		ComposeChartManager.Instance.ShowComposeChart(button, button.GetComponent<ID>().id);
	}

	/// <summary>
	/// Raises the back to previous event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnBackToPrevCharac(GameObject button)
	{
		ComposeChartManager.Instance.Back();
	}
	
	public void OnClickRecommendCompose(GameObject button)
	{
		ComposeChartManager.Instance.ShowComposeChart();
		// -1 is passed in place of a tracked character, meaning a search from the recommendation
		// alone.
		ComposeChartManager.Instance.Find(-1, button.GetComponent<ComposeIcon>().id);
	}

	/// <summary>
	/// Raises the artifact skill down event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnArtifactSkillDown(GameObject button)
	{
		button.GetComponent<ArtifactSkillBase>().ButtonDown();
	}
	
	/// <summary>
	/// Raises the artifact skill up event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnArtifactSkillUp(GameObject button)
	{
		button.GetComponent<ArtifactSkillBase>().ButtonUp(button);
	}

	public void OnJoinGroup(GameObject button)
	{
		if(PlayManager.Instance.focusingCharac != null)
		{
			PlayManager.Instance.ChangeGroup(PlayManager.Instance.focusingCharac, false);
		}
	}

	public void OnViewGroup(GameObject button)
	{
		PlayManager.Instance.ShowBelongToGroupCharacs(button.GetComponent<ID>().id, button.GetComponent<GroupCharacIcon>() );
	}

	/// <summary>
	/// Raises the click group icon event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnClickGroupIcon(GameObject button)
	{
		PlayManager.Instance.ClickGroupCharac(button.GetComponent<GroupCharacIcon>());
	}

	/// <summary>
	/// Raises the shut down weapon inform event.
	/// </summary>
	/// <param name="button">Button.</param>
	public void OnShutDownWeaponInform(GameObject button)
	{
		PlayManager.Instance.playUI.weaponInformWindow.SetActive(false);
	}

	public void OnClickAbyss(GameObject button)
	{
		// Hides the popup two levels above the button before the summon starts.
		button.transform.parent.parent.gameObject.SetActive(false);
		AbyssStageManager.Instance.ClickedSummonNucleus();	
	}

	public void OnShowInventory(GameObject button)
	{
		SecretShopManager.Instance.ShowInventory();
	}
}
