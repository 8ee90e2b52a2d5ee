/*
 * Row of the skill-point list that holds its icon, background, level label and the skill it shows;
 * OnDestroy runs the base cleanup before DestroyLink.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SkillItem : cUIScrollListBase
{
    public enum SkillItemStatus
    {
        canUpgrade,
        cant_userLevel,
        cant_needLowMaster
    }

    [HideInInspector]
    public SkillItemStatus status;

    public UISprite iconSprite;
    public UISprite bgSprite;

    public bool isMaster;

    public GameObject noPointObj;
    public UILabel levelLabel;

    public SkillPointBase skillPointBase;

    private void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }
}
