/*
 * Drives a status panel for one character, showing either a monster panel or a character panel
 * with a portrait and an attribute sprite. OnEnable picks the character: the compose chart's
 * temporary character while that chart is showing character info, otherwise PlayManager's focused
 * character. Monster portraits arrive through a GetMonAtlas callback. The last requested monster
 * id is kept so the next request and OnDisable can pass it as the previous one. ShowBuffInform
 * turns one buff into a name and text for the shared skill-inform popup. UpdateBuffs forwards
 * calls made off the main thread to p_PlayManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowStatus : MonoBehaviour
{
	//	변수 선언부 ================================================================================

	//	아이템 변수 ===============================================================================
	private const string s_EmptyButton = "emptyButton";

	//	에디터 지정 요소 ===========================================================================
	public GameObject go;
	public GameObject monsterUIObj;
	public GameObject characUIObj;
	public UICharacterSprite characSprite;
	public UICharacterSprite attributeSprite;

	[SerializeField] private GameObject killCount;
	[SerializeField] private GameObject killText;

	//	빌드 시 설정 요소 ==========================================================================
	[HideInInspector] public MonsterUI monUI;
	[HideInInspector] public CharacterUI characUI;
	[HideInInspector] public ShowSkillInform showBuffInform;

	//	임시 요소 ==================================================================================
	public bool isActive = false;
	private Character _focusingCharac;
	/// <summary>
	/// Sprite names indexed by a character's attribute value, so that value must be 0, 1 or 2.
	/// </summary>
	private string[] _attributeNames;
	/// <summary>
	/// Id of the monster whose atlas was last requested, or -1 when none is held. It is passed as
	/// the previous id to GetMonAtlas, and OnDisable uses it to release that atlas.
	/// </summary>
	private int _preCharacId;

	//	함수 정의부 ================================================================================

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		_preCharacId = -1;
		go = gameObject;
		// monUI and characUI are fetched here, and Unity runs Awake before the first OnEnable, so
		// both are ready when OnEnable uses them.
		monUI = monsterUIObj.GetComponent<MonsterUI>();
		characUI = characUIObj.GetComponent<CharacterUI>();

		_attributeNames = new string[3];
		_attributeNames[0] = "attribute0";
		_attributeNames[1] = "attribute1";
		_attributeNames[2] = "attribute2";
	}

	private void Start()
	{
		// showBuffInform is only assigned in Start, so ShowBuffInform relies on Start having run.
		showBuffInform = PlayManager.Instance.showSkillInform;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		isActive = true;
		// In the compose-chart branch the character panel is always used, even for a monster id.
		// The attribute comes from PlayManager's characterInform table rather than from the
		// character.
		if (ComposeChartManager.Instance.isShowingCharacInform)
		{			
			_focusingCharac = ComposeChartManager.Instance.composeChartTempCharac;
			if (_focusingCharac != null)
			{
				Character focusingCharac = _focusingCharac;
				int focusingId = focusingCharac.id;			
				characSprite.scale = Vector2.one * 0.85f;
				characSprite.transform.localPosition = new Vector3(-34.77f, 1.45f);
				characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(focusingId);
				characSprite.spriteMaterial = characSprite.atlas.spriteMaterial;
				characSprite.RemakeSprite(false, focusingId, GameManager.Instance.s_CharacNames[focusingId]);
				attributeSprite.RemakeSprite(false, focusingId, _attributeNames[PlayManager.Instance.characterInform[focusingId].attribute.Value]);
				characUI.Init(true, focusingCharac);	
				// UpdateInform is called by name through Invoke 0.01 seconds later, so it runs
				// after Init, not within this call.
				characUI.Invoke("UpdateInform", 0.01f);
				monsterUIObj.SetActive(false);
				characUIObj.SetActive(true);
			}
		}
		else
		{
			_focusingCharac = PlayManager.Instance.focusingCharac;

			if(_focusingCharac != null)
			{
				Character focusingCharac = _focusingCharac;
				int focusingId = focusingCharac.id;			
				CharacterSprite focusingCS = focusingCharac.myAnimation;
				bool isMonster = focusingCharac.IsContain(Character.CharacType.Monster);

				// The monster portrait is set inside the callback, so it can appear later.
				// _preCharacId is updated right after the request, so the next request or
				// OnDisable passes this id as the previous one.
				if(isMonster) 
				{
					characSprite.scale = Vector2.one;
					characSprite.transform.localPosition = new Vector3(-34.5f, -2);
					GameManager.Instance.GetMonAtlas(focusingId, _preCharacId, (UIAtlas getAtlas) => 
					{
						characSprite.atlas = getAtlas;
						characSprite.RemakeSprite(isMonster, focusingId, focusingCS.s_AnimationNames[0][0]);
					});
					_preCharacId = focusingId;
				}
				else
				{
					characSprite.scale = Vector2.one * 0.85f;
					characSprite.transform.localPosition = new Vector3(-34.77f, 1.45f);
					characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(focusingId);
					characSprite.spriteMaterial = characSprite.atlas.spriteMaterial;
					characSprite.RemakeSprite(false, focusingId, GameManager.Instance.s_CharacNames[focusingId]);					
				}

				// This branch reads the attribute from Character.AttributeType, unlike the compose
				// branch and UpdateProfile.
				attributeSprite.RemakeSprite(isMonster, focusingId, _attributeNames[focusingCharac.AttributeType]);

				if(isMonster) 
				{
					monUI.Init(focusingId, _focusingCharac.hp, _focusingCharac.monRun);
					characUIObj.SetActive(false);
					monsterUIObj.SetActive(true);
				}
				else 
				{
					characUI.Init(false, focusingCharac);				
					monsterUIObj.SetActive(false);
					characUIObj.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		isActive = false;
		_focusingCharac = null;
		// Only monster requests set _preCharacId, so a release happens only after a monster was
		// shown. The call is skipped when GameManager.Instance is null.
		if(_preCharacId >= 0 && GameManager.Instance != null)
		{
			// Requests id -1 with the held id as the previous one; the empty callback ignores any
			// atlas passed back.
			GameManager.Instance.GetMonAtlas(-1, _preCharacId, (UIAtlas getAtlas) => 
			{

			});
			_preCharacId = -1;
			characSprite.ClearResources();
		}
	}

	/// <summary>
	/// Updates the profile.
	/// </summary>
	/// <param name="focusingCharac">Focusing charac.</param>
	public void UpdateProfile(Character focusingCharac)
	{
		// Refreshes only the portrait and the attribute sprite, not the monster or character
		// panel. The attribute is always looked up by id in characterInform, for monsters too.
		int focusingId = focusingCharac.id;
		CharacterSprite focusingCS = focusingCharac.myAnimation;
		if (focusingCharac.IsContain(Character.CharacType.Monster))
		{
			characSprite.scale = Vector2.one;
			characSprite.transform.localPosition = new Vector3(-34.5f, -2);
			GameManager.Instance.GetMonAtlas(focusingId, _preCharacId, (UIAtlas getAtlas) => 
			{
				characSprite.atlas = getAtlas;
				characSprite.RemakeSprite(true, focusingId, focusingCS.s_AnimationNames[0][0]);
			});
			_preCharacId = focusingId;
		}
		else
		{
			characSprite.scale = Vector2.one * 0.85f;
			characSprite.transform.localPosition = new Vector3(-34.77f, 1.45f);
			characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(focusingId);
			characSprite.spriteMaterial = characSprite.atlas.spriteMaterial;
			characSprite.RemakeSprite(false, focusingId, GameManager.Instance.s_CharacNames[focusingId]);
		}
		attributeSprite.RemakeSprite(false, focusingId, _attributeNames[PlayManager.Instance.characterInform[focusingId].attribute.Value]);
	}

	/// <summary>
	/// Shows the buff inform.
	/// </summary>
	/// <param name="idx">Index.</param>
	public void ShowBuffInform(int idx)
	{	
		Character focusingCharac = PlayManager.Instance.focusingCharac;
		// Nothing is shown when no character is focused or when idx is past the end of the buff
		// list.
		if( focusingCharac == null || idx >= focusingCharac.Buffs.Count )
		{		
			return; 
		}

		Buff buff = focusingCharac.Buffs[idx];

		string str;			
		if(buff.buffType != BuffType.none)
		{
			str = BuffManager.GetName (buff.buffType);
		}
		else
		{
			str = DebuffManager.GetName(buff.debuffType);
		}

		int num = 0;
		string strPost = string.Empty;
		// The debuff type is checked first. The buff type decides only when the debuff type
		// matches none of the listed cases, and the buff id decides after that. For example,
		// magicPowerAmplify with bufLevel 0.25 gives num 25 and "%".
		switch(buff.debuffType)
		{
			case DebuffType.stun:
			case DebuffType.airBone:
			case DebuffType.bind:
			case DebuffType.antiPhysical:
			case DebuffType.antiMagical:
			case DebuffType.antiShootObj:
			case DebuffType.antiDamage:
			{
				strPost = str;
			}
			break;

			case DebuffType.poison:			
			case DebuffType.dotDamage:
			{
				strPost = str;
			}
			break;

			case DebuffType.ice:	
			case DebuffType.haste:
			case DebuffType.blood:
			{
				// Here bufLevel is taken as a percent already, so 12.7 floors to 12.
				num = Mathf.FloorToInt(buff.bufLevel.Value);
				strPost = "%";
			}
			break;

			case DebuffType.def:
			case DebuffType.defUp:
			{
				num = Mathf.RoundToInt(buff.bufLevel.Value);
			}
			break;

			case DebuffType.magicPowerAmplify:
			case DebuffType.magicPowerReduction:
			{
				num = Mathf.RoundToInt(buff.bufLevel.Value * 100f);
				strPost = "%";
			}
			break;	

			case DebuffType.hpRegen:
			{
				num = Mathf.FloorToInt(buff.bufLevel.Value);
				strPost = Localization.Get("@HPRegen");
			}
			break;

			default:
			{
				switch(buff.buffType)
				{
					case BuffType.all:
					{
						float allRate = buff.bufLevel.Value * 100f;
						// Fills five format slots, where the first and last are twice the rate.
						// For example, bufLevel 0.5 gives 100, 50, 50, 50, 100.
						strPost = string.Format(Localization.Get("@BuffPostStrall"), 
						                   (allRate * 2).ToString(), allRate.ToString(), allRate.ToString(), allRate.ToString(), (allRate * 2).ToString());
					}
					break;
					
					case BuffType.spiritStun:
					{
						strPost = str;
					}
					break;					

					case BuffType.valkyrieWakeUp:
					case BuffType.ravenWakeUp:
					{
						num = Mathf.RoundToInt(buff.bufLevel.Value * 100f);
						strPost = "%";
					}
					break;

					case BuffType.fixAtkPower:
					case BuffType.fixAtkPower_D:
					{
						num = Mathf.RoundToInt(buff.bufLevel.Value);
					}
					break;

					case BuffType.fixCriticalPercent:
					case BuffType.fixCriticalPercent_D:
					{
						num = Mathf.RoundToInt(buff.bufLevel.Value);
						strPost = "%";
					}
					break;

					case BuffType.percentAtkPower:
					case BuffType.percentAtkPower_D:
					case BuffType.fixAtkRate:
					case BuffType.fixAtkRate_D:
					case BuffType.percentAtkRate:
					case BuffType.percentAtkRate_D:
					case BuffType.cooltimeReduce:
					case BuffType.cooltimeReduce_D:
					case BuffType.attackCountReduce:
					case BuffType.attackCountReduce_D:
					case BuffType.skillFireReduce:
					case BuffType.skillFireReduce_D:
					case BuffType.runSpeed:
					case BuffType.runSpeed_D:
					{
						num = Mathf.RoundToInt(buff.bufLevel.Value * 100f);
						strPost = "%";
					}
					break;

					default:
					{
						switch(buff.bufId)
						{
							// Ids 195 to 197 take both the name and the text from localization
							// keys built from the id. num stays 0, so the text is used as is.
							case 195:	
							case 196:	
							case 197:
							{
								str = Localization.Get("@BuffName" + buff.bufId);
								strPost = Localization.Get("@BuffPostStr" + buff.bufId);
								
							}
							break;

							default:
							{
								num = Mathf.RoundToInt(buff.bufLevel.Value * 100f);
								strPost = "%";
							}
							break;
						}
					}
					break;
				}
			}
			break;
		}

		// A nonzero num is joined after the name, and Mathf.Abs drops its sign. For example, str
		// "X", num -15 and strPost "%" give "X 15%". When num is 0, strPost keeps only the suffix
		// or text set above.
		if ( num != 0 )
		{
			strPost = string.Format ("{0} {1}{2}", str, Mathf.Abs (num), strPost);
		}

		// Built with no parameters or parameter types, so the popup gets only the name and the
		// text.
		Srlz_SkillInform si = new Srlz_SkillInform(str, strPost, new object[0] {}, new Srlz_SkillInform.ParamType[0] {}, 0);
		
		showBuffInform.ShowSI(false, si);
	}

	/// <summary>
	/// Shuts down the buff inform.
	/// </summary>
	public void ShutDownBuffInform()
	{
		showBuffInform.gameObject.SetActive(false);
	}

	/// <summary>
	/// Updates the buffs.
	/// </summary>
	public void UpdateBuffs(bool isMainThread)
	{
		// Off the main thread nothing is touched here. The work is queued on p_PlayManager as an
		// UpdateBuffs action, and the call is dropped if that singleton is absent.
		if (!isMainThread)
		{
			if (EmptySingleton<p_PlayManager>.Instance != null)
			{
				EmptySingleton<p_PlayManager>.Instance.InvokeAction (p_PlayManager.ActionType.UpdateBuffs);
			}
			return;
		}
		
		// isActive follows OnEnable and OnDisable, so a hidden panel skips the refresh.
		if (PlayManager.Instance.focusingCharac == null || !isActive )
		{
			return;
		}

		List<Buff> BuffList = PlayManager.Instance.focusingCharac.Buffs;
		if (characUI.isActive)
		{
			characUI.UpdateBuffs(BuffList);	
		}
		else
		{
			monUI.UpdateBuffs(BuffList);
		}		
	}
}
