/*
 * Skill point that, outside PvP, may spawn a character of the configured grade each time
 * PlayManager raises its wave bonus event. The chance, in percent, is level times pointPercent.
 */
using UnityEngine;

public class SP_WaveGenCharac : SkillPointBase
{
    public int grade;
    public float pointPercent;

    float _resultAtkRatePercent;

    MyRan myRan;
    
    MySecurityFloat _resultPercent;
    
    public override void Init(int level)
    {
        if(BaseInit(level) == false) return;
                                
        informStringList.Add(
            string.Format(
                Localization.Get("@SP_WaveGenCharacText")
                , pointPercent * level
                , pointPercent
                , grade)
            );        
    }
    
    public override void InGameInit(int level, bool isPvp = false)
    {
		if(isPvp == true) return;
		
        myRan = RandomManager.GetRan();
        
        BaseInGameInit();
        
        // Example: pointPercent 2 at level 5 gives a chance of 10, compared against a roll from
        // Ran(0, 100).
        _resultPercent = new MySecurityFloat(level * pointPercent);
        
        PlayManager.Instance.ac_np_waveBonus += AtkPowerUp;
    
		// Skill id 807 also switches the stage's main skill type.
		if(id == 807)
		{
			StageManager.Instance.mainSkillType = StageManager.MainSkillType.RuleOverHeroes;
		}
    }
    
    void AtkPowerUp(int a, int b)
    {
        if(myRan.Ran(0, 100) < _resultPercent.Value)
        {
            PlayManager.Instance.PopCharacter(s_Inform, grade, Vector3.zero, false);    
        }    
    }
}
