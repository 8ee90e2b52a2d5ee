/*
 * Skill point that, outside PvP, rolls on each wave bonus event. On success it grants soul scaled
 * by both stage level and skill level, then shows the amount in a centered notice.
 */
using UnityEngine;
using System.Text;

public class SP_WaveGetSoul : SkillPointBase
{
    public int waveSoul;
    public float pointPercent;
    
    MySecurityInt applySoul;
    MyRan myRan;
    
    float _percent;
    int _level;
    
    public override void Init(int level)
    {
        if(BaseInit(level) == false) return;
                
        // The 0.001 added to both shown percentages changes only the text, not the chance stored
        // in _percent.
        informStringList.Add(
            string.Format(
                Localization.Get("@SP_WaveGetSoulText")
                , level * pointPercent + 0.001f
                , pointPercent + 0.001f
                , waveSoul)
            );        
    }
    
    public override void InGameInit(int level, bool isPvp = false)
    {
		if(isPvp == true) return;
		
        myRan = RandomManager.GetRan();
        _level = level;
        
        // The chance is kept as a plain float, while the soul base is wrapped in MySecurityInt.
        _percent = level * pointPercent;
        
        applySoul = new MySecurityInt(waveSoul, MySecurity.MySecurityType.none);
        
        PlayManager.Instance.ac_np_waveBonus += AtkPowerUp;
    }
    
    void AtkPowerUp(int stageLevel, int restSecs)
    {
        if(myRan.Ran(0, 100) < _percent)
        {
            // Example: waveSoul 10, stageLevel 3 and level 2 give 10 * 3 * 2 = 60 soul. This is
            // int arithmetic, so very large products overflow.
            int soul = (applySoul.Value * stageLevel) * _level;
            
            PlayManager.Instance.AddSoul(soul);
       
            StringBuilder sb = new StringBuilder();
            
            sb = PlayManager.Instance.Color2WordColorStr(sb, (Color32)GameManager.Instance.GetCharacGradeOneColor(497));    
            sb.Append(soul.ToString());
            sb.Append(Localization.Get("@Soul"));
            
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, sb.ToString(), Localization.Get("@SomethingGet"));                    
        }    
    }    
}
