/// <summary>
/// Pairs a cooldown skill with an index, as stored in a character's cooltimeSkills list.
/// </summary>
public class CooltimeSkill {
    public int idx;
    public D0_CooltimeSkillBase cooltimeSkillBase;

    public CooltimeSkill(int idx_, D0_CooltimeSkillBase ctsb) {
        idx = idx_;
        cooltimeSkillBase = ctsb;
    }
}
