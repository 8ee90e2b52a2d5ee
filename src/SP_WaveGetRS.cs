/*
 * Skill point that, outside PvP, rolls on each wave bonus event. On success it adds one dark soul
 * and shows a centered notice; the chance in percent is level times pointPercent.
 */
using UnityEngine;
using System.Text;

public class SP_WaveGetRS : SkillPointBase
{
    public float pointPercent;
        
    MyRan myRan;
    
    MySecurityFloat _resultPercent;
    
    int _level;

    public override void Init(int level)
    {
        if(BaseInit(level) == false) return;
                        
        informStringList.Add(
            string.Format(
                Localization.Get("@SP_WaveGetRSText")
                , pointPercent * level
                , pointPercent)
            );        
    }
    
    public override void InGameInit(int level, bool isPvp = false)
    {
		if(isPvp == true) return;
		
        myRan = RandomManager.GetRan();
        
        // Example: pointPercent 1.5 at level 4 stores 6, so rolls below 6 from Ran(0, 100)
        // succeed.
        _resultPercent = new MySecurityFloat(level * pointPercent);    
        
        PlayManager.Instance.ac_np_waveBonus += AtkPowerUp;
        
        // BaseInGameInit fills s_Inform, which AtkPowerUp passes to the notice, during this same
        // call.
        BaseInGameInit();
    }
    
    void AtkPowerUp(int stageLevel, int b)
    {
        if(myRan.Ran(0, 100) < _resultPercent.Value)
        {
            PlayManager.Instance.AddDarkSoul(1);
       
            StringBuilder sb = new StringBuilder();
            
            // The notice text is the localized dark-soul name, colored with a fixed grade color
            // entry.
            sb = PlayManager.Instance.Color2WordColorStr(sb, (Color32)GameManager.Instance.GetCharacGradeOneColor(498));    
            sb.Append(Localization.Get("@DarkSoul"));
            
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, sb.ToString(), Localization.Get("@SomethingGet"));  
        } 
    }
}
