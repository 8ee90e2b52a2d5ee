/*
 * Makes no compose roll of its own: outside PvP it only adds level * percentPerUnit to the shared
 * bonus that SP_GetDarksoulWhenCompose reads.
 */
using UnityEngine;

public class SP_GetDarksoulWhenComposeHelper : SP_GetDarksoulWhenCompose
{
    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        SkillBonus.SkillBonusManager.AddSkillBonus("SP_GetDarksoulWhenCompose", level * percentPerUnit);
    }
}
