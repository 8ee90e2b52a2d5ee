/// <summary>
/// Tabs of the skill point window; each skill point prefab names its tab in tapIdx. Skill point
/// prefabs are numbered in blocks of a hundred (0xx to 9xx), and max leaves room for a tab per
/// block.
/// </summary>
public enum SkillPointTapType
{
    max = 10,
}
