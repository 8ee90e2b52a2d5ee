/*
 * Shows a popup for a weapon skill unlocked at a level milestone, with the weapon's icon, grade,
 * name and the new skill's description. SelectWeaponWindow only holds the weapon icon slots that
 * the sell window reads.
 */
using UnityEngine;
using System.Text;
using System.Linq;

public class OpenedWeaponSkillWindow : SystemBackBase
{
    public UISprite weaponIcon;
    public UISprite gradeSprite;
    public UILabel newSkillInformLabel;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public Transform borderLineTf;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void Show(int grade, int level, int weaponId, WeaponBase newSkillWb)
    {
        GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) =>
        {
			weaponIcon.atlas = atlas;
			weaponIcon.spriteName = weaponId.ToString();
			weaponIcon.MakePixelPerfect();
            weaponIcon.transform.localScale = Vector3.one * 0.8333f;
        });

        gradeSprite.spriteName = "grade" + grade;
        nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(weaponId);

        StringBuilder informBuilder = new StringBuilder();
        informBuilder.Append("[00ff00]");
        foreach (string str in newSkillWb.informStringList)
        {
            // Skips lines shorter than two characters, lines ending in ", " and lines starting
            // with '^'. The rest are joined after NGUI's green colour tag.
            if (str.Length < 2 || string.Compare(str, str.Length - 2, ", ", 0, 2) == 0)
                continue;

            if (str[0] == '^') continue;
            informBuilder.Append(str);
        }
        newSkillInformLabel.text = informBuilder.ToString();

        // Moves the border line under the text: a label 60 units tall puts it at y 20.
        borderLineTf.localPosition = Vector3.up * (-40 + newSkillInformLabel.localSize.y);

        // Rounds the level down to a multiple of ten, so level 37 reads as 30.
        levelLabel.text = string.Format(Localization.Get("@SomeLevelAchive"), (level / 10) * 10);

        gameObject.SetActive(true);
    }
}

public class SelectWeaponWindow : MonoBehaviour
{
    public WeaponIconItem[] weaponIconItems;

    [SerializeField]
    private GameObject transcendBtn;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
    void Start()
    {
    
    }
}
