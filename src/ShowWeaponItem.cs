/*
 * Fills a weapon detail panel with either level progress or transcend progress, showing the name,
 * icon, an exp bar and one grade pip per grade. The transcend view also spawns a particle effect
 * behind the icon. Clear, OnDisable and the next transcend call each destroy that effect.
 */
using UnityEngine;

public class ShowWeaponItem : MonoBehaviour
{
	public UILabel			nameLabel;
	public UILabel			levelLabel;
	public GameObject[]		grades;
	public UISprite			weapon;
	public UISlider			expSlider;
	public UILabel			expLabel;
	public ShowCanComposeWeaponItem[] needMatItems;
    private NGUIParticleSystem _weaponParticle = null;
    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void OnDisable()
    {
        if (_weaponParticle != null)
            Object.Destroy(_weaponParticle.gameObject);
    }

	public void Clear()
	{
		levelLabel.text = string.Empty;
		nameLabel.text = string.Empty;
		weapon.spriteName = "none";
		expLabel.text = string.Empty;
		expSlider.value = 0;

		for (int i = 0; i < grades.Length; i++)
			grades[i].SetActive(false);

        if (_weaponParticle != null)
            Object.Destroy(_weaponParticle.gameObject);
	}

	public void SetWeaponData(WeaponData data)
	{
		levelLabel.text = data.level.ToString();
		nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(data.weaponId);

		// The icon is set inside the atlas callback, so it updates once GameManager supplies the
		// atlas.
		GameManager.Instance.GetWeaponAtlas(data.weaponId, (atlas) => {
			weapon.atlas = atlas;
			weapon.spriteName = data.weaponId.ToString();
		});

		int curExp = data.exp;
		int curMaxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(data.level);
		expLabel.text = curExp + "/" + curMaxExp;
		// Float division gives the bar fill: 30 of 120 exp fills a quarter.
		expSlider.value = (float)curExp / curMaxExp;

		int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(data.weaponId);
		for(int i = 0; i < grades.Length; i++)
		{
			// The first grade pips are shown, and those with an index below transcendCount turn
			// magenta. Grade 4 with 2 transcends shows four pips, two of them magenta.
			grades[i].SetActive(i < grade);
			grades[i].GetComponent<UISprite>().color = (data.transcendCount > i) ? new Color(1, 0, 1, 1) : Color.white;
		}
	}

	public void SetWeaponDataToTranscend(WeaponData wd)
	{
		if (wd == null) return;

		// In this view the level label holds the transcend count, and the bar tracks transcendExp.
		levelLabel.text = wd.transcendCount.ToString();
		nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(wd.weaponId);

        GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas) => {
            weapon.atlas = atlas;
			weapon.spriteName = wd.weaponId.ToString();
		});

		float curExp = wd.transcendExp;
		float curMaxExp = Singleton<WeaponDataManager>.Instance.GetCanGetMaxPoint_Transcend(wd.transcendCount);
		expLabel.text = curExp + "/" + curMaxExp;
		expSlider.value = curExp / curMaxExp;

		int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
		for (int i = 0; i < grades.Length; i++)
		{
			grades[i].SetActive(i < grade);
			grades[i].GetComponent<UISprite>().color = (wd.transcendCount > i) ? new Color(1, 0, 1, 1) : Color.white;
		}

        if (_weaponParticle != null)
            Object.Destroy(_weaponParticle.gameObject);

        // Chooses the effect tier from the transcend count: 0 gives none, 1 to 3 gives tier 1, 4
        // and 5 give tier 2, and 6 or more gives tier 3.
        int level = wd.transcendCount < 1 ? 0 : wd.transcendCount < 4 ? 1 : wd.transcendCount < 6 ? 2 : 3;

        if (level > 0)
        {
            _weaponParticle = (Object.Instantiate(Resources.Load("Lobby/Prefabs/Weapon/effect" + level) as GameObject)).GetComponent<NGUIParticleSystem>();
            _weaponParticle.transform.parent = weapon.transform.parent;
            _weaponParticle.transform.localPosition = Vector3.zero;
            // Placing the effect under the icon's parent at its origin, with depth one below the
            // icon, draws it behind the icon.
            _weaponParticle.depth = weapon.depth - 1;
        }

	}
}
