/*
 * Regenerates mana one point at a time on a frame counter and mirrors it to UI number and gauge
 * sprites. Awake creates the counters. Start takes the sprites and artifact skills from
 * PlayManager and sets the maximum and the regeneration period. While enabled, MyFixedUpdate is
 * registered through AddOnlyPlaySceneFixedUpdate and adds a point whenever the counter reaches
 * that period. RefreshMana pushes changes to the UI and flags click and drag artifacts that cannot
 * afford their cost.
 */
using UnityEngine;

/// <summary>
/// 마나의 재생과 표시를 담당합니다.
/// </summary>
public class ManaManager : FixedUpdateBase {
	private static ManaManager _instance;
	[HideInInspector]
	public NumberSprite curManaSprite;
	[HideInInspector]
	public NumberSprite maxManaSprite;
	[HideInInspector]
	public HpThumbGageSprite manaTumbGageSprite;
	private MySecurityInt _curMana;
	private MySecurityInt _maxMana;
	private MySecurityInt _count;		//마나 재생까지 지난 프레임
	private MySecurityInt _genManaFrame;	//마나 1 재생에 필요한 프레임
	public ArtifactSkillBase[] _artifactSkillBases;

	void OnDestroy() {
		Destroy(_instance);
		_instance = null;
	}

	void Awake() {
		_curMana = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_maxMana = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_count = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_genManaFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_instance = this;
	}

	void OnEnable() {
		AddOnlyPlaySceneFixedUpdate();
	}

	void OnDisable() {
		DelOnlyPlaySceneFixedUpdate();
	}

	/// <summary>
	/// 기본 재생 속도에 아이템 보너스(10초당)를 더해 재생 프레임을 계산합니다.
	/// </summary>
	void UpdateRegenSpeed() {
		// The base rate is first rounded to whole frames, assuming 60 steps per second; the bonus
		// is then added to that rounded rate. E.g. a rate of 2 per second gives baseFrame 30; a
		// bonus of 5 adds 0.5, giving 2.5 per second and a 24-frame period.
		int baseFrame = Mathf.RoundToInt(60f / Singleton<MagicDataManager>.Instance.GetManaGenForSeconds());
		int bonusForTenSeconds = PlayManager.Instance.item_manaRegenBonusForTenSeconds;
		float manaPerSecond = 60f / baseFrame;
		manaPerSecond += bonusForTenSeconds * 0.1f;
		_genManaFrame.Value = Mathf.RoundToInt(60f / manaPerSecond);
	}

	void Start() {
		PlayUI playUI = PlayManager.Instance.UICam.GetComponent<PlayUI>();
		curManaSprite = playUI.curManaSprite;
		maxManaSprite = playUI.maxManaSprite;
		manaTumbGageSprite = playUI.manaTumbGageSprite;
		_maxMana.Value = Singleton<MagicDataManager>.Instance.GetMaxMana() + PlayManager.Instance.item_manaMax;
		UpdateRegenSpeed();
		maxManaSprite.UpdateNumber(false, _maxMana.Value);
		curManaSprite.UpdateNumber(false, _curMana.Value);
		manaTumbGageSprite.UpdateGage((float)_curMana.Value / (float)_maxMana.Value);
		_artifactSkillBases = PlayManager.Instance.artifactSkillBases;
	}

	public override void MyFixedUpdate() {
		_count.Value++;
		if (_count.Value < _genManaFrame.Value)
			return;

		// The counter resets even when mana is full, so after spending, the next point still
		// arrives one full period later.
		_count.Value = 0;
		if (_curMana.Value < _maxMana.Value) {
			_curMana.Value++;
			RefreshMana();
		}
	}

	/// <summary>
	/// 마나 게이지와 숫자를 갱신하고, 아티팩트 스킬의 마나 부족 상태를 갱신합니다.
	/// </summary>
	void RefreshMana() {
		manaTumbGageSprite.UpdateGage((float)_curMana.Value / (float)_maxMana.Value);
		curManaSprite.UpdateNumber(false, _curMana.Value);

		for (int i = 0; i < _artifactSkillBases.Length; i++) {
			ArtifactSkillBase skill = _artifactSkillBases[i];
			if (skill == null)
				continue;

			if (skill.artifactType == ArtifactSkillBase.ArtifactType.click || skill.artifactType == ArtifactSkillBase.ArtifactType.drag)
				skill.isEmptyMana = _curMana.Value < skill.ResultNeedManaAmount;
		}
	}

	public int Mana {
		get { return _curMana.Value; }
		set {
			_curMana.Value = value;
			// Only the upper bound is clamped here.
			if (_curMana.Value > _maxMana.Value)
				_curMana.Value = _maxMana.Value;

			// Before Start wires the sprites, the value is stored without refreshing the UI or the
			// skill flags.
			if (manaTumbGageSprite == null)
				return;

			RefreshMana();
		}
	}

	public int GenManaFrame {
		get { return _genManaFrame.Value; }
		set { _genManaFrame.Value = value; }
	}

	/// <summary>
	/// 남은 시간(초)만큼 재생되었을 마나를 지급합니다.
	/// </summary>
	public void GiveMana(int restSeconds) {
		// Uses the base per-second rate without the item bonus, truncated to int, and passes
		// through the clamping setter; e.g. 10 seconds at 1.5 per second adds 15.
		Mana += (int)(restSeconds * Singleton<MagicDataManager>.Instance.GetManaGenForSeconds());
	}

	public static ManaManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(ManaManager)) as ManaManager;
				if (_instance == null)
					return null;
			}
			return _instance;
		}
	}
}
