public class WP_RandomSkill_Dynamic : WP_RandomSkill
{
	public int transcendBoundaryLine;

	/// <summary>
	/// Skill rank is set before base.Init so the base class rolls against it: below
	/// transcendBoundaryLine the rank is intermediate, at or above it high.
	/// </summary>
	public override int Init(int type, int stat)
	{
		skillRank = ((_transcendCount.Value < transcendBoundaryLine) ? SkillRank.intermediate : SkillRank.high);
		return base.Init(type, stat);
	}

	/// <summary>
	/// The rank is set again here so an in-game load follows the same boundary rule as Init.
	/// </summary>
	public override void InGameInit(bool isPvp = false)
	{
		skillRank = ((_transcendCount.Value < transcendBoundaryLine) ? SkillRank.intermediate : SkillRank.high);
		base.InGameInit(isPvp);
	}
}
