/*
 * Base for skill point effects: Init builds informStringList, the text describing a skill, and
 * InGameInit applies the effect during play. BaseInit is the shared gate. Above level 0 it returns
 * true with an empty list; at level 0 it checks rank, exclusive skills and prerequisite masteries,
 * adding a localized message for each unmet requirement. The subclasses here stop their own Init
 * when BaseInit returns false and call BaseInGameInit to prepare s_Inform.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillPointBase : MonoBehaviour
{
    public int tapIdx;
    public int id;
    public int unlockLevel;
    public int maxPoint;
    public int needPoint;
    
    public int[] needMasterSkillIds;
    public int[] exceptSkillIds;
    
    public string skillPointName;
    [HideInInspector]
    public List<string> informStringList;
    
    protected string s_Inform;
    
    public string SkillPointName
    {
        get
        {
            return Localization.Get(skillPointName);
        }    
    }
    
    public virtual void Init(int level)
    {
        BaseInit(level);
    }

    protected bool BaseInit(int level)
    {
        bool ok = true;
        // conmma turns false once a message has been added, so each later message is preceded by a
        // separate newline entry.
        bool conmma = true;
        
        informStringList = new List<string>();
        
        // A skill that already has points skips every check.
        if(level > 0) return true;
                                        
        int charLevel = PlayerData.Instance.userLevelData.curLevel;
               
        if(charLevel < unlockLevel)
        {
            ok = false;
            conmma = false;
            informStringList.Add(string.Format(Localization.Get("@SkillPointBaseInformText0"), LobbyManager.Instance.GetRankName(PlayerData.Instance.GetLevelRank(unlockLevel))));
        }
        
        if(exceptSkillIds != null)
        {
            bool isExcepted = false;
            
            foreach(int exceptSkillId in exceptSkillIds)
            {
                if(PlayerData.Instance.skillLevels.ContainsKey(exceptSkillId))
                {
                    isExcepted = true;
                    break;    
                }    
            }
            
            // If any one excepted skill is owned, a message is added for every id in
            // exceptSkillIds, not only for the owned ones.
            if(isExcepted == true)
            {
                foreach(int exceptSkillId in exceptSkillIds)
                {
                    if(conmma == true)
                    {
                        conmma = false;
                    }
                    else
                    {
                        informStringList.Add("\n");
                    }                    
                    
                    // Every id in exceptSkillIds and needMasterSkillIds must exist in
                    // skillPointDic, since the dictionary indexer throws on a missing key.
                    SkillPointBase skillBase = SkillPointLobby.Instance.skillPointWindow.skillPointDic[exceptSkillId];
                    informStringList.Add(string.Format(Localization.Get("@SkillPointBaseInformText1"), skillBase.SkillPointName));
                }
                
                ok = false;
            }                    
        }
        
        if(needMasterSkillIds != null)
        {
            foreach(int needSkillId in needMasterSkillIds)
            {
                SkillData sd;
                PlayerData.Instance.skillLevels.TryGetValue(needSkillId, out sd);
                
                SkillPointBase skillBase = SkillPointLobby.Instance.skillPointWindow.skillPointDic[needSkillId];
                
                // A prerequisite counts as mastered only when the player's exp for it reaches that
                // skill's maxPoint; a skill with no entry fails the check.
                if(sd == null || sd.exp < skillBase.maxPoint)
                {
                    if(conmma == true)
                    {
                        conmma = false;
                    }
                    else
                    {
                        informStringList.Add("\n");
                    }                    
                    
                    informStringList.Add(string.Format(Localization.Get("@SkillPointBaseInformText2"), skillBase.SkillPointName));
                    ok = false; 
                }
            }
        }
        
        // Only level 0 can return false; a negative level runs the checks but still returns true.
        if(level == 0 && ok == false) return false;
        
        return true;
    }
    
    public virtual void InGameInit(int level, bool isPvp = false)
    {
        
    }
    
    protected void BaseInGameInit()
    {
        s_Inform = string.Format(Localization.Get("@SkillPointBaseInformText3"), SkillPointName);       
    }
}
