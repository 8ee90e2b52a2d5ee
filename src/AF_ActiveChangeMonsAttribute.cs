/*
 * Artifact skill that shows a success effect and moves every live monster's attribute to the next
 * value in the cycle 0, 1, 2, 0. Start records which of the first three equipped magic slots, if
 * any, holds item 401. When it fires, the artifact in that slot gets Special401 added to its
 * magicAction, and the fire time is saved for that check.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveChangeMonsAttribute : ArtifactSkillBase
{
	int _easterEggIdx;
	float _fireTime;

	private GameObject successEffect;

	public override void Init(int level)
	{
		informStringList = new List<string>();
		informStringList.Add(Localization.Get("@AF_ActiveChangeMonsAttributeText"));
	}

    private void Awake()
	{
		BaseAwake();

		successEffect = GameObject.Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/successEffect") as GameObject);
		successEffect.SetActive(false);
	}

	private void Start()
	{
		BaseStart();

		artifactSkill += Fire;

		_easterEggIdx = -1;
		// Only slots 0 to 2 are searched and the first match wins; -1 means none, which keeps Fire
		// from hooking Special401.
		for(int i = 0; i < 3; ++i)
		{
			MagicData mData = PlayerData.Instance.magicEquipData.mds[i];
			if(mData == null) continue;

			if(mData.itemId == 401)
			{
				_easterEggIdx = i;
				break;
			}
		}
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
		pos.z += -20f;

		successEffect.transform.position = pos;
		successEffect.SetActive(true);

		List<Character> monscList = MonsterManager.Instance.monsterList;

		for(int i = 0; i < monscList.Count; i++)
		{
			Character character = monscList[i];

			if(character == null) continue;

			int newAttribute = character.AttributeType;

			// Values above 2 wrap to 0, so 1 becomes 2 and 2 becomes 0.
			newAttribute++;

			if(newAttribute > 2)
			{
				newAttribute = 0;
			}

			character.AttributeType = newAttribute;
		}

		_fireTime = Time.unscaledTime;

		if(_easterEggIdx >= 0 && PlayManager.Instance.artifacts[_easterEggIdx] != null)
			PlayManager.Instance.artifacts[_easterEggIdx].GetComponent<ArtifactSkillBase>().magicAction += Special401;
    }

	/// <summary>
	/// Removes itself on its first call either way. Returns true only when the passed time is
	/// within 5 of the saved fire time: with a fire at 100, a call at 103 gives true and a call at
	/// 106 gives false.
	/// </summary>
	bool Special401(ref MagicAction action, int artifactId, float time)
	{

        if (time - _fireTime > 5f)
        {
            action -= Special401;
            return false;
        }

        action -= Special401;
		return true;
	}
}
