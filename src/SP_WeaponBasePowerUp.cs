/// <summary>
/// Skill point that, outside PvP and when no in-game load is running, adds pointerPercent times
/// level, truncated to int, to PlayManager's weapon base power bonus; for example, 2.5 at level 3
/// adds 7.
/// </summary>
public class SP_WeaponBasePowerUp : SkillPointBase
{
    public float pointerPercent;
    
    public override void Init(int level)
    {
        if(BaseInit(level) == false) return;
                
        informStringList.Add(
            string.Format(
                Localization.Get("@SP_WeaponBasePowerUpText")
                , pointerPercent * level + 0.001f
                , pointerPercent + 0.001f));
    }
    
    public override void InGameInit(int level, bool isPvp = false)
    {
		if(isPvp == true) return;
		
        if(GameManager.Instance.isLoadingIngame == true) return;
        
        PlayManager.Instance.item_weaponBasePowerUp += (int)(pointerPercent * level);
    }    
}
