/*
 * Drives the skill point screen, where medals are spent on skill levels kept in
 * PlayerData.Instance.skillLevels and read from each SkillData's exp. UpdateSkillItem sets an
 * item's status and greys or lights its icon. UpdateSkillInform fills the detail panel for the
 * selected item from that status and remembers the item in _curSkillItem. UpgradeSkill checks the
 * medal balance and the max level before asking ConnectServer. SuccessUpgradeSkill then refreshes
 * the item, the panel and the medal count in that order. A reset clears all levels and redraws
 * every grid item and the panel one frame later.
 */
using UnityEngine;

using System.Collections;
using System.Text;

public class SkillPointLobby : LobbyStage
{
    private static SkillPointLobby _instance = null;

    // 각 창 별 가지고 있는 객체들에 대한 참조
    public SkillPointWindow skillPointWindow;


    /// <summary>
    /// Marker moved under whichever SkillItem UpdateSkillInform last showed.
    /// </summary>
    public GameObject showPeak;

    /// <summary>
    /// Last item shown in the detail panel; the reset coroutine draws it again.
    /// </summary>
    SkillItem _curSkillItem;

    public override void OnDestroy()
    {
        _instance = null;

        DestroyLink.Play(this);
    }

    public override void Init()
    {
        _instance = this;
        skillPointWindow = LobbyManager.Instance.scene_SkillPoint;
        skillPointWindow.gameObject.SetActive(false);
    }

    public override void Enter()
    {
        skillPointWindow.gameObject.SetActive(true);
    }

    public override void Leave()
    {
        skillPointWindow.gameObject.SetActive(false);
    }

    public override void Update()
    {

    }

    public void UpdateSkillPoint()
    {
        LobbyManager.Instance.UpdateMedal();
    }

    public void UpdateSkillInform(SkillItem si)
    {
        if (si == null)
            return;

        _curSkillItem = si;

        SkillPointBase skillPoint = si.skillPointBase;
        SkillData skillData = null;

        PlayerData.Instance.skillLevels.TryGetValue(si.skillPointBase.id, out skillData);

        // A skill missing from skillLevels counts as level 0.
        int skillLevel = skillData == null ? 0 : skillData.exp;
        int skillNeedPoint = skillPoint.needPoint;
        int curSkillPoint = PlayerData.Instance.medal.Value;
        int remainToMax = si.skillPointBase.maxPoint - skillLevel;
        // Upgrades affordable at once, capped by the levels left. At 10 medals per level with 2
        // levels left, 25 medals give min(2, 2) = 2, 100 medals give min(10, 2) = 2, and 9 medals
        // give 0, which hides the max button.
        int canCount = curSkillPoint / skillNeedPoint > remainToMax ? remainToMax : curSkillPoint / skillNeedPoint;

        if (canCount > 0)
        {
            skillPointWindow.buyMaxButtonObj.SetActive(true);
        }
        else
        {
            skillPointWindow.buyMaxButtonObj.SetActive(false);
        }


        skillPointWindow.count_Max = canCount;

        skillPointWindow.spInformSprite.spriteName = skillPoint.id.ToString();
        skillPointWindow.spNameLabel.text = skillPoint.SkillPointName;
        skillPointWindow.needPointLabel.text = skillNeedPoint.ToString();
        // Total medal cost of the max purchase; for example, 2 upgrades at 10 each shows 20.
        skillPointWindow.maxLearnCostLabel.text = (canCount * skillNeedPoint).ToString();
        skillPointWindow.maxLearnCountLabel.text = string.Format(Localization.Get("@GetSkillXTime"), canCount);

        skillPointWindow.curScoreLabel.text = string.Format("{0}/{1}", skillLevel, skillPoint.maxPoint);
        // informStringList is read right after each Init call, so this text uses the current level
        // and the texts below use skillLevel + 1.
        skillPoint.Init(skillLevel);
        StringBuilder sb = new StringBuilder();
        foreach (string str in skillPoint.informStringList)
        {
            sb.Append(str);
        }

        skillPointWindow.curSpStatItem.informLabel.text = sb.ToString();

        // A joined text that starts with the eight characters "[ff0000]" switches the current
        // status label to the cannot-get message.
        if (string.Compare(sb.ToString(), 0, "[ff0000]", 0, 8) == 0)
        {
            skillPointWindow.curSpStatItem.statusLabel.text = Localization.Get("@CannotGetSkill");
        }
        else
        {
            skillPointWindow.curSpStatItem.statusLabel.text = Localization.Get("@SkillCurLevel");
        }

        // Locked items hide the buy button but still show the next level's text under the
        // next-level condition heading. This depends on si.status having been set by
        // UpdateSkillItem beforehand.
        if (si.status == SkillItem.SkillItemStatus.cant_needLowMaster || si.status == SkillItem.SkillItemStatus.cant_userLevel)
        {
            skillPointWindow.buyButtonObj.SetActive(false);
            skillPointWindow.arrowSprite.enabled = false;
            skillPointWindow.nextSpStatItem.statusLabel.text = Localization.Get("@SkillNextLevelCon");

            skillPoint.Init(skillLevel + 1);

            sb = new StringBuilder();
            foreach (string str in skillPoint.informStringList)
            {
                sb.Append(str);
            }
            skillPointWindow.nextSpStatItem.informLabel.text = sb.ToString();
        }
        else
        {
            // max
            if (skillLevel >= si.skillPointBase.maxPoint)
            {
                skillPointWindow.buyButtonObj.SetActive(false);
                skillPointWindow.arrowSprite.enabled = false;
                skillPointWindow.nextSpStatItem.statusLabel.text = "[00ff00]" + Localization.Get("@MaxLevel2Line");
                skillPointWindow.nextSpStatItem.informLabel.text = "[00ff00]" + Localization.Get("@Master");
            }
            else
            {
                skillPointWindow.buyButtonObj.SetActive(true);
                skillPointWindow.arrowSprite.enabled = true;

                skillPointWindow.nextSpStatItem.statusLabel.text = Localization.Get("@SkillNextLevel");
                skillPoint.Init(skillLevel + 1);

                sb = new StringBuilder();
                foreach (string str in skillPoint.informStringList)
                {
                    sb.Append(str);
                }

                skillPointWindow.nextSpStatItem.informLabel.text = sb.ToString();
            }
        }

        // The marker becomes a child of the selected item and is reset to its origin and unit
        // scale there.
        showPeak.transform.parent = si.transform;
        showPeak.transform.localPosition = Vector3.zero;
        showPeak.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Only skills at level 0 are checked. Below unlockLevel the status is cant_userLevel.
    /// Otherwise every needMasterSkillIds entry must be at its maxPoint, and no exceptSkillIds
    /// entry may appear in skillLevels at any level; if either fails, the status is
    /// cant_needLowMaster. Any skill with a level above 0 is canUpgrade without checks.
    /// </summary>
    public void UpdateSkillItem(SkillItem si, bool isLevelUp = false)
    {
        if (si.skillPointBase == null)
            return;

        SkillData skillData;

        PlayerData.Instance.skillLevels.TryGetValue(si.skillPointBase.id, out skillData);
        int skillLevel = skillData == null ? 0 : skillData.exp;

        si.iconSprite.spriteName = si.skillPointBase.id.ToString();


        bool canUpgradeThisSkill = true;

        if (skillLevel <= 0)
        {
            SkillPointBase skillPoint = si.skillPointBase;

            int userLevel = PlayerData.Instance.userLevelData.curLevel;

            if (userLevel < si.skillPointBase.unlockLevel)
            {
                si.status = SkillItem.SkillItemStatus.cant_userLevel;
                canUpgradeThisSkill = false;
            }
            else if (
                (skillPoint.needMasterSkillIds != null && skillPoint.needMasterSkillIds.Length > 0) ||
                (skillPoint.exceptSkillIds != null && skillPoint.exceptSkillIds.Length > 0)
                )
            {
                if (skillPoint.needMasterSkillIds != null && skillPoint.needMasterSkillIds.Length > 0)
                {
                    foreach (int skillId in skillPoint.needMasterSkillIds)
                    {
                        PlayerData.Instance.skillLevels.TryGetValue(skillId, out skillData);

                        // A prerequisite counts only at its full maxPoint from
                        // skillPointWindow.skillPointDic, which must contain every listed id.
                        if (skillData == null || skillData.exp < skillPointWindow.skillPointDic[skillId].maxPoint)
                        {
                            canUpgradeThisSkill = false;
                            break;
                        }
                    }
                }

                if (skillPoint.exceptSkillIds != null && skillPoint.exceptSkillIds.Length > 0)
                {
                    foreach (int skillId in skillPoint.exceptSkillIds)
                    {
                        // The key being present is enough to block, whatever that skill's level.
                        if (PlayerData.Instance.skillLevels.ContainsKey(skillId))
                        {
                            canUpgradeThisSkill = false;
                            break;
                        }
                    }
                }

                if (canUpgradeThisSkill)
                {
                    si.status = SkillItem.SkillItemStatus.canUpgrade;
                }
                else
                {
                    si.status = SkillItem.SkillItemStatus.cant_needLowMaster;
                }
            }
            else
            {
                si.status = SkillItem.SkillItemStatus.canUpgrade;
            }
        }
        else
        {
            si.status = SkillItem.SkillItemStatus.canUpgrade;

            // When an upgrade has just brought this skill to max, grid items that list it as a
            // prerequisite are checked again so they can unlock. The nested call passes isLevelUp
            // as false, so this goes only one level deep.
            if (skillData.exp >= si.skillPointBase.maxPoint && isLevelUp)
            {
                foreach (Transform t in skillPointWindow.udp2.gridObj.transform)
                {
                    SkillItem item = t.GetComponent<SkillItem>();
                    SkillPointBase sp = item.skillPointBase;

                    if (sp == null)
                        continue;

                    foreach (int id in sp.needMasterSkillIds)
                    {
                        if (id == si.skillPointBase.id)
                        {
                            UpdateSkillItem(item);
                        }
                    }
                }
            }
        }

        // Upgradeable items are drawn in white with "Master" or "level/max"; all others are grey,
        // with noPointObj shown and the level label hidden.
        if (canUpgradeThisSkill)
        {
            si.noPointObj.SetActive(false);
            si.levelLabel.enabled = true;

            si.bgSprite.color = Color.white;
            si.iconSprite.color = Color.white;


            if (skillLevel >= si.skillPointBase.maxPoint)
            {
                si.levelLabel.text = Localization.Get("@Master");
            }
            else
            {
                si.levelLabel.text = string.Format("{0}/{1}", skillLevel, si.skillPointBase.maxPoint);
            }
        }
        else
        {
            si.noPointObj.SetActive(true);
            si.levelLabel.enabled = false;


            si.bgSprite.color = Color.gray;
            si.iconSprite.color = Color.gray;
        }
    }

    public void UpgradeSkill(SkillItem si, int count)
    {
        // The cost is needPoint times count: 3 upgrades at 10 medals need 30. With fewer medals,
        // the not-enough message shows and no server call is made.
        if (PlayerData.Instance.medal.Value < si.skillPointBase.needPoint * count)
        {
            LobbyManager.Instance.PopupMessage(GameManager.Instance.GetResourceName((int)RewardType.medal) + Localization.Get("@IsNotEnough"), 45);
            return;
        }

        int skillId = si.skillPointBase.id;

        SkillData skillData;

        PlayerData.Instance.skillLevels.TryGetValue(skillId, out skillData);
        // A skill already at its maxPoint is refused here; a skill with no SkillData passes.
        if (skillData != null && skillData.exp >= skillPointWindow.skillPointDic[skillId].maxPoint)
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("@AlreadyMaxLevel"), 45);
            return;
        }



        // No level is changed locally here; the change is left to the server request.
        ConnectServer.Instance.WaitUpdateSkillLevel(si, si.skillPointBase.needPoint, count);
    }

    public void SuccessUpgradeSkill(SkillItem skillItem)
    {
        LobbyManager.Instance.PopupMessage(Localization.Get("@CompleteUpgrade"), 25);

        // UpdateSkillItem runs first because UpdateSkillInform reads the si.status it sets.
        UpdateSkillItem(skillItem, true);
        UpdateSkillInform(skillItem);
        UpdateSkillPoint();
    }

    public void SuccessResetSkillPoint()
    {
        // Levels are cleared at once; the redraw is delayed one frame in a coroutine on
        // LobbyManager.
        PlayerData.Instance.skillLevels.Clear();

        LobbyManager.Instance.StartCoroutine(_SuccessResetSkillPoint());
    }

    IEnumerator _SuccessResetSkillPoint()
    {
        yield return null;

        foreach (Transform tf in skillPointWindow.udp2.gridObj.transform)
        {
            UpdateSkillItem(tf.GetComponent<SkillItem>());
        }

        // If no item has been shown yet, nothing is drawn, since UpdateSkillInform returns on
        // null.
        UpdateSkillInform(_curSkillItem);
    }

    /// <summary>
    /// Searches only the grid's direct children and matches by skill id. Returns null when sb is
    /// null or nothing matches.
    /// </summary>
    public SkillItem FindSkillItem(SkillPointBase sb)
    {
        if (sb == null)
            return null;

        Transform gridTs = skillPointWindow.udp2.gridObj.transform;

        foreach (Transform t in gridTs)
        {
            SkillItem si = t.GetComponent<SkillItem>();
            if (si != null && si.skillPointBase != null && si.skillPointBase.id == sb.id)
            {
                return si;
            }
        }

        return null;
    }

    public static SkillPointLobby Instance
    {
        get { return _instance; }
    }
}
