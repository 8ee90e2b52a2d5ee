using System.Collections.Generic;

namespace SkillBonus
{
    /// <summary>
    /// Extra amounts that weapon options and skill point helpers add to another skill point's
    /// effect, keyed by that skill point's class name (e.g. "SP_GetSoulWhenCompose"). The adds are
    /// made in InGameInit and the skill point reads the sum when it fires. The bonuses belong to
    /// one run of the play scene: the first add or read in a new run starts from nothing again.
    /// </summary>
    public static class SkillBonusManager
    {
        static readonly Dictionary<string, float> _bonuses = new Dictionary<string, float>();
        static PlayManager _run;

        static void CheckRun()
        {
            if (!object.ReferenceEquals(_run, PlayManager._instance))
            {
                _run = PlayManager._instance;
                _bonuses.Clear();
            }
        }

        public static void AddSkillBonus(string key, float value)
        {
            lock (_bonuses)
            {
                CheckRun();
                float cur;
                _bonuses.TryGetValue(key, out cur);
                _bonuses[key] = cur + value;
            }
        }

        public static float GetSkillBonus(string key)
        {
            lock (_bonuses)
            {
                CheckRun();
                float cur;
                _bonuses.TryGetValue(key, out cur);
                return cur;
            }
        }
    }
}
