/*
 * Skill-point effect that, outside PvP, spawns the sell-all button prefab during in-game setup,
 * with no parent, at a fixed position and unit scale.
 */
using UnityEngine;

public class SP_AddSystem_SellAllGrade : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(Localization.Get("@SP_AddSystem_SellAllGradeText1"));
    }

	public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

		GameManager.Instance.LoadPrefab("Play/Etc/Button_AllSell", null, new Vector3(963.75f, 5.9f, 0), Vector3.one);
	}
}
