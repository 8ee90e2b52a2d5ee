/*
 * Fills a tooltip panel with a title and body text and sizes its background to that text. There
 * are four variants: plain text, a skill with its range circle, an artifact skill with cooldown
 * and mana lines, and a weapon summary. A ShowSkillRange object is created once in Awake and
 * turned on and off with the panel, and ShowSI gives it the skill's range. Each Show method
 * activates the panel itself; when the panel was inactive this runs OnEnable, which captures the
 * focused character before the body is filled.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class ShowSkillInform : MonoBehaviour
{
    public MyDynamicStringSprite skillName;
    public MyDynamicStringSprite informStr;
    public MyDynamicStringSprite cooltimeStr;
    public MyDynamicStringSprite manaStr;
    public SlicedSprite bg;

    bool _isOnlyCenter;
    private GameObject _showRange;
    private Character _focusingCharac;
    /// <summary>
    /// These localized format strings are looked up on first use by ShowMagicInform and then
    /// reused.
    /// </summary>
    private string coolTimeTextLocFormat;
    private string manaTextLocFormat;

    private void Awake()
    {
        _showRange = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowSkillRange", null, Vector3.zero, Vector3.one);
    }

    private void OnEnable()
    {
        _showRange.SetActive(true);
        _focusingCharac = PlayManager.Instance.focusingCharac;
    }

    private void OnDisable()
    {
        if (_showRange != null) _showRange.SetActive(false);
    }

    /// <summary>
    /// 타이틀과 내용을 보는 용도.
    /// </summary>
    public void ShowInform(string titleInform, string subInform)
    {
        this.gameObject.SetActive(true);

        skillName.Text = titleInform;

        float widthMax = 0f;
        float heightMax = 0f;
        informStr.Text = subInform;
        widthMax = informStr.maxX;
        if (skillName.maxX > widthMax)
        {
            widthMax = skillName.maxX;
        }
        heightMax = informStr.maxY;
        // The background width is the wider label's maxX over 64 plus 1.4, and its height is the
        // negated maxY over 64 plus 1.8. For a body with maxY -128 the height is 3.8, and the
        // parent sits at y = (64 + 115.2) * 0.0625 = 11.2.
        bg.Scale = new Vector2(((widthMax) / 64f) + 1.4f, ((-heightMax) / 64f) + 1.8f);
        bg.transform.parent.position = new Vector3(1000f, ((-heightMax) * 0.5f + 115.2f) * 0.0625f, 0f);

        cooltimeStr.gameObject.SetActive(false);
        manaStr.gameObject.SetActive(false);
    }

    public void ShowSI(bool isComposeChart,Srlz_SkillInform skillInform)
    {
        this.gameObject.SetActive(true);

        skillName.Text = skillInform.skillName;

        informStr.Text = skillInform.GetSkillInform();

        float widthMax = 0f;
        float heightMax = 0f;
        widthMax = informStr.maxX;
        if (skillName.maxX > widthMax)
        {
            widthMax = skillName.maxX;
        }
        heightMax = informStr.maxY;
        bg.Scale = new Vector2(((widthMax) / 64f) + 1.4f, ((-heightMax) / 64f) + 1.8f);
        bg.transform.parent.position = new Vector3(1000f, ((-heightMax) * 0.5f + 115.2f) * 0.0625f, 0f);

        // No range is drawn in the compose chart. Otherwise a positive range attaches the
        // indicator to the focused character at z 700, and assigning Range restarts its growth.
        if (isComposeChart)
        {
            _showRange.SetActive(false);
        }
        else
        {
            if (skillInform.skillRange > 0 && _focusingCharac != null)
            {
                _showRange.transform.parent = _focusingCharac.tf;
                _showRange.transform.localPosition = Vector3.forward * 700f;
            }
            _showRange.GetComponent<ShowRange>().Range = skillInform.skillRange;
        }

        cooltimeStr.gameObject.SetActive(false);
        manaStr.gameObject.SetActive(false);
    }

    //배치 조건과 배치 코스트만 보는 용도.
    public void ShowMagicInform(ArtifactSkillBase asb)
    {
        this.gameObject.SetActive(true);

        skillName.Text = Singleton<MagicDataManager>.Instance.GetMagicName(asb.myId);

        StringBuilder inform = new StringBuilder();

        float widthMax = 0f;
        float heightMax = 0f;

        // Init runs with the current skill level before informStringList and the result values are
        // read.
        asb.Init(asb.skillLevel);
        foreach(string s in asb.informStringList)
        {
            inform.Append(s);
        }

        informStr.Text = inform.ToString();
        // Here each label's width is multiplied by its x scale, and the whole background by the
        // body's scale, unlike the other layouts.
        widthMax = informStr.maxX * informStr.scale.x;

        if (skillName.maxX * skillName.scale.x > widthMax)
        {
            widthMax = skillName.maxX * skillName.scale.x;
        }
        heightMax = informStr.maxY;
        bg.Scale = new Vector2(((widthMax) / 64f) + 1f, ((-heightMax) / 64f) + 1.6f) * informStr.scale.x;
        bg.transform.parent.position = new Vector3(1000f, ((-heightMax) * 0.5f + 102.4f) * 0.0625f, 0f);
        // The cooldown and mana lines start at 2.5 times the scaled width over 64, at heights -2.3
        // and -4.
        cooltimeStr.transform.localPosition = new Vector3((widthMax / 64f) * 2.5f, -2.3f, 0f);
        manaStr.transform.localPosition = new Vector3((widthMax / 64f) * 2.5f, -4f, 0f);

        if (coolTimeTextLocFormat == null)
        {
            coolTimeTextLocFormat = Localization.Get("@ShowSkillCoolTimeText");
        }
        if (manaTextLocFormat == null)
        {
            manaTextLocFormat = Localization.Get("@ShowSkillManaText");
        }
        // ResultCooltimeFrame is divided by 60 before formatting, so 150 shows 2.5.
        cooltimeStr.Text = string.Format(coolTimeTextLocFormat, GetFloatStringFromFloat(asb.ResultCooltimeFrame / 60f));
        manaStr.Text = string.Format(manaTextLocFormat, asb.ResultNeedManaAmount);

        cooltimeStr.gameObject.SetActive(true);
        manaStr.gameObject.SetActive(true);
    }

    public void ShowWeaponInform(int classType)
    {
        this.gameObject.SetActive(true);

        skillName.Text = PlayManager.Instance.weaponNameStr[classType];

        float widthMax = 0f;
        float heightMax = 0f;

        List<string> skillSummaryList = PlayManager.Instance.weaponInformStr[classType];
        StringBuilder tempSb = new StringBuilder();
        for (int i = 0; i < skillSummaryList.Count; i++)
        {
            tempSb.Append(skillSummaryList[i]);
            tempSb.Append("\n");
        }
        // Drops the newline added after the last summary line and turns each "^[" into "[".
        tempSb = tempSb.Remove(tempSb.Length - 1, 1).Replace("^[", "[");
        informStr.Text = tempSb.ToString();

        widthMax = informStr.maxX * informStr.scale.x;
        if (skillName.maxX * skillName.scale.x > widthMax)
        {
            widthMax = skillName.maxX * skillName.scale.x;
        }
        heightMax = informStr.maxY;
        bg.Scale = new Vector2(((widthMax) / 64f) + 1f, ((-heightMax) / 64f) + 1.6f) * informStr.scale.x;
        bg.transform.parent.position = new Vector3(1000f, ((-heightMax) * 0.5f + 102.4f) * 0.0625f, 0f);

        cooltimeStr.gameObject.SetActive(false);
        manaStr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shortens a number's default text to at most four characters and never lets it end on a dot:
    /// 1.23456 gives 1.23, 123.45 gives 123. and then 123, 3 gives 3.0, and 12.5 stays as it is.
    /// </summary>
    public string GetFloatStringFromFloat(float value)
    {
        string temp = value.ToString();

        if (temp.Length >= 5)
        {
            temp = temp.Remove(4);
        }
        else if (temp.Length <= 1)
        {
            temp += ".0";
        }

        if (temp[temp.Length - 1] == '.') temp = temp.Remove(3);

        return temp;
    }
}
