/*
 * Artifact skill that, when fired, sells the first character in CharacManager's list whose id is
 * 408 and then kills the non-boss, non-event monsters one at a time. With no such character it
 * only shows a fail effect at the firing point. Awake preloads ten kill effects and one fail
 * effect. Start hooks Fire into artifactSkill, and the enable and disable handlers add and remove
 * the fixed-update hook.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AF_ActiveAllKillWithDopple : ArtifactSkillBase
{
	private GameObject failEffect;
	/// <summary>
	/// Ten effects reused in turn by _AllKill: with 12 targets, effects 0 to 9 play and then 0 and
	/// 1 play again.
	/// </summary>
	private GameObject[] _allKillEffects;

	public override void Init(int level)
	{
		informStringList = new List<string>();
		informStringList.Add(Localization.Get("@AF_ActiveAllKillWithDoppleText"));
	}

	private void Awake()
	{
		BaseAwake();

		GameObject pref = Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/allKill") as GameObject;

		_allKillEffects = new GameObject[10];

		for(int i = 0; i < 10; i++)
		{
			_allKillEffects[i] = GameObject.Instantiate(pref);
			_allKillEffects[i].SetActive(false);
		}

		failEffect = GameObject.Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
		failEffect.SetActive(false);
	}

	private void Start()
	{
		BaseStart();
		artifactSkill += Fire;
	}
        
    private void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    private void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    public override void MyFixedUpdate()
	{
		BaseFixedUpdate();
	}

	private void Fire(Vector2 myPos)
	{
		Vector3 pos = myPos;
		pos.z = -20;

		List<Character> doppleList = CharacManager.Instance.characList;
		for(int i = 0; i < doppleList.Count; i++)
		{
			// Only the first match is sold; the return ends the search so just one coroutine
			// starts.
			if(doppleList[i].id == 408)
			{
				doppleList[i].Sell(true);

				StartCoroutine(_AllKill());
				return;
			}
		}

		failEffect.transform.position = pos;
		failEffect.SetActive(true);
	}

	IEnumerator _AllKill()
	{
		List<Character> mons = MonsterManager.Instance.monsterList;
		List<Character> myMons = new List<Character>();

		for(int i = 0; i < mons.Count; i++)
		{
			if(mons[i] != null && !mons[i].IsContainLeastOne(Character.CharacType.Boss | Character.CharacType.Event))
			{
				myMons.Add(mons[i]);
			}
		}

		// Targets were copied into myMons before the first wait, so the set is fixed. Each hit
		// waits 0.075 s first, so 12 targets take 0.9 s in all.
		int j = 0;
		for(int i = 0; i < myMons.Count; i++)
		{
			yield return new WaitForSeconds(0.075f);

			_allKillEffects[j].transform.position = myMons[i].myPos;
			_allKillEffects[j].SetActive(true);
			j++;

			if(j >= 10)
			{
				j = 0;
			}

			// True damage with no attacker, equal to 777 times the monster's current HP.
			myMons[i].hp.GetTrueDamage(null, myMons[i].hp.HP * 777f);
		}
	}        
}
