/*
 * Tracks compose combos from the time between composes and picks combo skill ids from weighted
 * random bands.
 */
namespace PvpHeader.Skill
{
    internal class AboutCombo
    {
        private const int COMBO_TIMER = 420;

        public AboutCombo()
        {

        }

        public static void CheckAndProcessCombo(int curTime, ref MySecurityInt lastComposeTime, ref MySecurityInt curCombo)
        {
            // A gap under COMBO_TIMER extends the combo; otherwise the combo resets to 0. For
            // example, last 1000 and now 1300 gives a gap of 300 and adds one. The time is stored
            // either way.
            if (curTime - lastComposeTime.Value < COMBO_TIMER)
            {
                curCombo.Value++;
            }
            else
            {
                curCombo.Value = 0;
            }
            lastComposeTime.Value = curTime;
        }

        public static bool IsCanFireComboSkill(int curCombo)
        {
            // Combos 0, 1, 2, 4 and 6 cannot fire; any other value can, including 3, 5 and
            // everything from 7 up.
            switch (curCombo)
            {
                case 0:
                case 1:
                case 2:
                    return false;
                case 4:
                case 6:
                    return false;
                default:
                    return true;
            }
        }

        public static int GetSkillId(MyRan ran)
        {
            // Rolls below 60 draw from Ran(1, 5), rolls from 60 up to below 90 draw from Ran(5,
            // 7), and the rest draw from Ran(7, 8).
            int roll = ran.Ran(0, 100);
            if (roll < 60)
            {
                return ran.Ran(1, 5);
            }
            if (roll < 90)
            {
                return ran.Ran(5, 7);
            }
            return ran.Ran(7, 8);
        }
    }
}
