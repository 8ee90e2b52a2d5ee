/*
 * When fired, asks EventManager to start quest 0. On success, it shows the success effect at a
 * fixed point. Each character with id 234 then gets a ShowEastegg message and a percentAtkPower
 * buff. On failure, it adds _resultNeedManaAmount back to mana, sets isCanFire to true and shows a
 * message at screen center.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_GenQuest : ArtifactSkillBase
{
    int _continueTimerFrame;
    bool _isFired;
    int _timerCount;

    GameObject successEffect;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(Localization.Get("@AF_GenQuestText"));
    }

    void Awake()
    {
        BaseAwake();

        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/grandSlam") as GameObject);
        successEffect.SetActive(false);
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    void Start()
    {
        BaseStart();

        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        if (EventManager.Instance.Quest(0))
        {
            successEffect.transform.position = Vector3.right * 1000f;
            successEffect.SetActive(true);
            var charas = CharacManager.Instance.characList;
            for (int i = 0; i < charas.Count; i++)
            {
                // Every character with this id is handled; the loop does not stop at the first
                // match.
                if (charas[i].id == 234)
                {
                    ShowEastegg(Localization.Get("@EastEggRoar"), (Vector3)(charas[i].myPos + new Vector2(5, 10)));
                    // The duration is 85 × 60 = 5100, the amount 1000 and the id 193. The -2 is
                    // passed through as it is.
                    Singleton<BuffCollectManager>.Instance.GiveBuff(charas[i], BuffType.percentAtkPower, 85 * 60, new MySecurityFloat(1000), 193, -2);
                }
            }
        }
        else
        {
            // The mana goes back and isCanFire is set to true, so a cast that could not start its
            // quest does not cost mana.
            ManaManager.Instance.Mana += _resultNeedManaAmount.Value;
            isCanFire = true;
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@QuestCountIsMustBeOnlyOne"), null);
        }
    }
}
