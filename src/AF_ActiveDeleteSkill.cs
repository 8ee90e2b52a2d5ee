/*
 * When fired, this artifact skill rolls a level-scaled chance; on success, it strips the skill
 * component from every nearby monster that is not a boss or an event monster. Awake creates the
 * dispel and fail effects and hides them. Start works out the chance and the squared range from
 * the serialized fields and subscribes Fire to the inherited artifactSkill delegate. Fire uses
 * those cached values and shows one of the two effects at the given position.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveDeleteSkill : ArtifactSkillBase
{

    public float basePercent;
    public float bonusPercent;
    private float _range;
    private float _rangePow;
    private float _resultPercent;


    private GameObject dispelEffect;
    private GameObject failEffect;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // The shown percent matches the one Start computes, but it uses the level argument; for
        // example basePercent 0.3, bonusPercent 0.05 and level 2 give RoundToInt(30 + 10) = 40.
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveDeleteSkillText"),
            Mathf.RoundToInt(basePercent * 100 + bonusPercent * 100 * level), Mathf.RoundToInt(range * 10)));
    }


    void Awake()
    {
        BaseAwake();
        dispelEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/dispelEffect") as GameObject);
        dispelEffect.SetActive(false);
        failEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
        failEffect.SetActive(false);

    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    // Use this for initialization
    void Start()
    {
        BaseStart();

        _resultPercent = basePercent + bonusPercent * skillLevel;
        _range = range;
        // Squared once here so Fire can compare squared distances without taking a square root.
        _rangePow = _range * _range;
        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    private void Fire(Vector2 myPos)
    {
        Vector3 effectPos = myPos;
        effectPos.z = -100;
        // The skill fails when the roll lands above the chance, so a chance of 0.4 succeeds on
        // about 40 percent of casts and the rest only show the fail effect.
        if (_resultPercent < Random.Range(0, 1f))
        {
            failEffect.transform.position = effectPos;
            failEffect.SetActive(true);
            return;
        }

        effectPos.z = -100;
        dispelEffect.transform.position = effectPos;
        dispelEffect.SetActive(true);
        List<Character> monsters = MonsterManager.Instance.monsterList;
        List<Character> removeMons = new List<Character>();
        int count = monsters.Count;
        for (int i = 0; i < count; i++)
        {
            Character curTarget = monsters[i];
            if (curTarget == null)
            {
                continue;
            }
            Vector2 monPos = curTarget.myPos;
            Vector2 dis = monPos - myPos;
            // Doubling the vertical offset makes the area an ellipse half as tall as it is wide:
            // with range 3 a monster 1.4 above is inside (2.8² = 7.84 < 9) and one 1.6 above is
            // outside (10.24).
            dis.y *= 2;
            if (dis.x * dis.x + dis.y * dis.y < _rangePow)
            {
                // Bosses and event monsters that fall inside the area are left out of the removal
                // list.
                if (curTarget.IsContain(Character.CharacType.Boss) || curTarget.IsContain(Character.CharacType.Event))
                {
                }
                else
                {
                    removeMons.Add(curTarget);
                }
            }
        }

        for (int i = 0; i < removeMons.Count; i++)
        {
            // Removal runs only after the scan has finished; monsters without a D0_SkillBase
            // component are skipped, and for the rest the component goes to Destroyed and its name
            // entry is cleared by its index.
            D0_SkillBase playSkillBase = removeMons[i].GetComponent<D0_SkillBase>();
            if (playSkillBase != null)
            {
                playSkillBase.Destroyed(playSkillBase, false);
                removeMons[i].ClearSkillNameInforms(playSkillBase.MyIdx);
            }
        }
    }



}
