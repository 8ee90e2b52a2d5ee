/*
 * Artifact skill that rolls once per fire. On success it shows a success effect and deals true
 * damage of 777 times current HP to up to 15 monsters that are neither boss nor event; on failure
 * it shows only a fail effect. The chance is base plus bonus per skill level, fixed in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AF_ActiveDeleteMons : ArtifactSkillBase
{
	public float basePercent;
	public float bonusPercent;

	float _range;
	float _rangePow;
	float _resultPercent;

	private GameObject successEffect;
	private GameObject failEffect;

	public override void Init(int level)
	{
		informStringList = new List<string>();
		// Shown as a whole percent: base 0.2 and bonus 0.05 at level 2 give 30.
		informStringList.Add(string.Format(Localization.Get("@AF_ActiveDeleteMonsText"), Mathf.RoundToInt((basePercent * 100f) + ((bonusPercent * 100f) * level))));
	}

    private void Awake()
	{
		BaseAwake();

		successEffect = GameObject.Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/successEffect") as GameObject);
		successEffect.SetActive(false);

		failEffect = GameObject.Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
		failEffect.SetActive(false);
	}
        
    private void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    private void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    private void Start()
	{
		BaseStart();

		_resultPercent = basePercent + bonusPercent * skillLevel;

		artifactSkill += Fire;
	}

	public override void MyFixedUpdate()
	{
		BaseFixedUpdate();
	}

	private void Fire(Vector2 myPos)
	{
		Vector3 pos = myPos;
		pos.z = -20f;

		// Fails when the roll exceeds the chance, so with 0.3 a roll of 0.5 fails and 0.2
		// succeeds. A chance of 1 or more never fails.
		if(_resultPercent < UnityEngine.Random.Range(0f, 1f))
		{
			failEffect.transform.position = pos;
			failEffect.SetActive(true);
		}
		else
		{
			successEffect.transform.position = pos;
			successEffect.SetActive(true);

			List<Character> monscList = MonsterManager.Instance.monsterList;
			List<Character> myMons = new List<Character>();

			for(int i = 0; i < monscList.Count; i++)
			{
				if(monscList[i] != null && !monscList[i].IsContainLeastOne(Character.CharacType.Boss | Character.CharacType.Event))
				{
					myMons.Add(monscList[i]);

					// Stops at 15 targets, taken in monsterList order.
					if(myMons.Count >= 15)
					{
						break;
					}
				}
			}

			// Damage comes only after gathering, so this loop walks the separate list rather than
			// monsterList.
			for(int i = 0; i < myMons.Count; i++)
			{
				Hp hp = myMons[i].hp;
				hp.GetTrueDamage(null, hp.HP * 777f);
			}
		}        
	}
}
