/*
 * Draws one weapon slot in a scrolling list: icon, grade background, grade badge, level text,
 * stat-grade badge and transcend badge, all derived from a WeaponData. The selected and equipped
 * markers are shared GameObjects pooled on WeaponLobby's selectedStack and equipedStack. Setting
 * Check or EquipCheck to true pops one, or loads the prefab when the stack is empty, and parents
 * it here; setting it to false pushes it back under the weapon window. OnDestroy returns any held
 * marker to its pool so pooled markers outlive the item.
 */
using UnityEngine;

public class WeaponIconItem : cUIScrollListBase
{
    public bool isShowCheck;
    public int weaponLevel;
    public WeaponData weaponData;

    public UISprite icon;
    public UISprite bg;

    public UISprite gradeSprite;
    public UISprite statGrade;
    public UISprite transcendSprite;

    public UILabel levelLabel;

    GameObject _selectedIcon;
    GameObject _equipedIcon;

    void OnDestroy()
    {
        base.OnDestroy();

        // Returns the marker to the lobby pool and hides it, reparenting it to the weapon window
        // only when that window still exists.
        if (_selectedIcon != null && WeaponLobby.Instance != null && WeaponLobby.Instance.selectedStack != null)
        {
            WeaponLobby.Instance.selectedStack.Push(_selectedIcon);

            if (WeaponLobby.Instance.weaponWindow != null)
            {
                _selectedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;
            }

            _selectedIcon.SetActive(false);

            _selectedIcon = null;
        }

        if (_equipedIcon != null && WeaponLobby.Instance != null && WeaponLobby.Instance.selectedStack != null)
        {
            WeaponLobby.Instance.equipedStack.Push(_equipedIcon);

            if (WeaponLobby.Instance.weaponWindow != null)
            {
                _equipedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;
            }

            _equipedIcon.SetActive(false);

            _equipedIcon = null;
        }

        DestroyLink.Play(this);
    }

    bool _isCheck;
    bool _isEquipCheck;

    public bool Check
    {
        get
        {
            return _isCheck;
        }

        // The flag is stored first, so Check reports the new value even when the early returns
        // below skip the marker change.
        set
        {
            _isCheck = value;

            if (value)
            {
                // With isShowCheck false no marker is ever attached or removed, and an item that
                // already holds one keeps it.
                if (_selectedIcon != null || isShowCheck == false)
                {
                    return;
                }

                if (WeaponLobby.Instance.selectedStack.Count <= 0)
                {
                    _selectedIcon = GameManager.Instance.LoadPrefab("Lobby/Prefabs/selected", this.transform, Vector3.zero, Vector3.one);
                }
                else
                {
                    _selectedIcon = WeaponLobby.Instance.selectedStack.Pop();
                    _selectedIcon.transform.parent = this.transform;
                }

                // A pooled marker keeps the scale and position from its previous parent, so both
                // are reset after reparenting.
                _selectedIcon.transform.localScale = Vector3.one;
                _selectedIcon.transform.localPosition = Vector3.zero;

                _selectedIcon.SetActive(true);
            }
            else
            {
                if (_selectedIcon == null || isShowCheck == false)
                {
                    return;
                }

                WeaponLobby.Instance.selectedStack.Push(_selectedIcon);

                // Parking the marker under the weapon window keeps it out of this item's
                // hierarchy, so destroying the item does not destroy a pooled marker.
                _selectedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;

                _selectedIcon.SetActive(false);

                _selectedIcon = null;
            }
        }
    }

    public bool EquipCheck
    {
        get 
        {
            return _isEquipCheck;
        }
        
        // Works like Check but without the isShowCheck gate, using the equipped prefab and
        // equipedStack.
        set
        {
            _isEquipCheck = value;

            if (value)
            {
                if (_equipedIcon != null)
                {
                    return;
                }

                if (WeaponLobby.Instance.equipedStack.Count <= 0)
                {
                    _equipedIcon = GameManager.Instance.LoadPrefab("Lobby/Prefabs/equipped", this.transform, Vector3.zero, Vector3.one);
                }
                else
                {
                    _equipedIcon = WeaponLobby.Instance.equipedStack.Pop();

                    _equipedIcon.transform.parent = this.transform;
                }

                _equipedIcon.transform.localScale = Vector3.one;
                _equipedIcon.transform.localPosition = Vector3.zero;

                _equipedIcon.SetActive(true);
            }
            else
            {
                if (_equipedIcon == null)
                {
                    return;
                }

                WeaponLobby.Instance.equipedStack.Push(_equipedIcon);

                _equipedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;

                _equipedIcon.SetActive(false);

                _equipedIcon = null;
            }
        }
    }

    public void SetWeaponData(WeaponData wd)
    {
        // This is reference equality: passing the same instance again does nothing even if its
        // fields changed. Clear sets weaponData to null, so the next call redraws.
        if(weaponData == wd)
            return;

        weaponData = wd;

        GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas) =>
        {
            icon.atlas = atlas;
            icon.spriteName = wd.weaponId.ToString();
            icon.MakePixelPerfect();
            // Shrinks the icon to 65% of its pixel-perfect size, e.g. a 200x200 sprite becomes
            // 130x130.
            icon.localSize *= 0.65f;
        });

        int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);

        bg.spriteName = WeaponLobby.Instance.weaponBgPreName + grade;

        gradeSprite.spriteName = "grade" + grade;

        int level = wd.level;

        weaponLevel = level;

        // A level at or above the cap for this grade and transcend count shows the max-level text
        // instead of a number.
        if (level >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(grade, wd.transcendCount))
        {
            levelLabel.text = Localization.Get("@ItemLevelMax");
        }
        else
        {
            levelLabel.text = Localization.Get("@ItemLevel") + " " + level;
        }

        int statGradeLevel = Singleton<WeaponDataManager>.Instance.GetTotalGradeOfStatus(wd);

        if (statGradeLevel <= 0)
        {
            statGrade.spriteName = "none";
        }
        else
        {
            // The stat-grade total is halved, rounding up, before the lookup: 1 and 2 map to 1,
            // and 3 and 4 map to 2.
            statGrade.spriteName = "grade_" + CharacBookLobby.GetEvolveLevelStringWithLevel(((statGradeLevel + 1) / 2));
        }

        statGrade.MakePixelPerfect();

        // Scales the badge to 40% after MakePixelPerfect has set its native size.
        statGrade.transform.localScale = new Vector3(0.4f, 0.4f, 1f);

        // transcendSprite may be unassigned and is then skipped; the other sprite fields are used
        // without null checks.
        if (transcendSprite != null)
        {
            if (wd.transcendCount > 0)
            {
                transcendSprite.enabled = true;
                transcendSprite.spriteName = "transcend" + wd.transcendCount;
            }
            else
            {
                transcendSprite.enabled = false;
            }
        }
    }

    public void Clear()
    {
        weaponData = null;
        icon.spriteName = "none";
        // An empty slot uses the grade 1 background.
        bg.spriteName = WeaponLobby.Instance.weaponBgPreName + 1;
        gradeSprite.spriteName = "none";
        statGrade.spriteName = "none";

        if (transcendSprite != null)
        {
            transcendSprite.enabled = false;
        }

        levelLabel.text = string.Empty;
    }
}
