/*
 * Gives the owner a chance to refuse being sold and, after enough refusals, turns it into a random
 * grade-5 character. Outside PvP, Endure is attached to the play manager's sell hook, where
 * returning false stops the owner's sale. The tenth refusal calls Change, which tears down the
 * owner's extra components, reinitialises its stats as the new character, and refreshes the UI and
 * the other systems that track it.
 */
using UnityEngine;
using System;

public sealed class EndureSell : D0_SkillBase {

	MyRan myRan;
	int _riseValue;
    MySecurityFloat _sellPercentVal;

    MySecurityInt _endureCount;

    void Awake() {
		myRan = RandomManager.GetRan();
        base.Awake();

        // Endure compares a roll over 0 to 100 against this value, so 80 sets the refusal odds.
        _sellPercentVal = new MySecurityFloat(80);
        _endureCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    void Start() {
		InitStart();

		if (_isPvp)
			return;

		PlayManager.Instance.fc_np_characSellBonus += Endure;
	}

	public override void Destroyed(Component comp, bool isImmediate)  {
		if(_isPvp == false)
			PlayManager.Instance.fc_np_characSellBonus -= Endure;

		base.Destroyed (comp, isImmediate);
	}

	bool Endure(Character charac, bool isJustDelete) {
		// Plain deletions and sales of other characters pass through unchanged.
		if (isJustDelete || charac != _charac)
			return true;

		if (myRan.Ran(0, 100) < _sellPercentVal.Value) {
			// 변신
			_endureCount.Value ++;

			// From the tenth refusal the transformation is triggered, and the sale is still
			// refused.
			if(_endureCount.Value >= 10)
            {
				Change(false);
            }

			return false;
		}

		return true;
	}

	public void Change(bool isPvp) {
		// The id is saved before reinitialisation, so the secret shop receives the id from before
		// the change.
		int myId = _charac.id;

		int start, end;
		GameManager.Instance.GetCharacGradeNumberMinMax(5, out start, out end);

		int targetNumber;
		while(true)
        {
			// Rolls within the grade-5 id range, passing end+1 as the upper bound, until it finds
			// an id that has character data.
			targetNumber = myRan.Ran(start, end+1);

			if (GameManager.Instance.characterInform[targetNumber] != null)
				break;
		}

		CharacterInform data = PlayManager.Instance.characterInform[targetNumber];

		Component[] comp = _charac.GetComponents<Component>();

		// Every component except the collider, the transform and the core character parts is torn
		// down through DestroyBase.Destroyed. A component that is not a DestroyBase casts to null,
		// and the exception this raises is swallowed.
		for (int i = 0; i < comp.Length; i++) {
			Type tempType = comp[i].GetType();

			// 빌 것들은 빔
			if (	tempType == typeof(CircleCollider2D) 
                ||	tempType == typeof(Transform) 
                || tempType == typeof(Character)
                || tempType == typeof(EnemyDetector)
                || tempType == typeof(Attack)
                || tempType == typeof(Run))
				continue;

            try
            {
                DestroyBase des = comp[i] as DestroyBase;
                des.Destroyed(comp[i], true);
            }
            catch
            {

            }

		}

		// Stats are rebuilt only after the old components have been torn down.
		_charac.ReInitStat(targetNumber, data, true, false);

        // The UI is refreshed only when the status panel is open. The character panel update is
        // delayed slightly, and the compose update is sent to the main thread.
        if (isPvp == false && PlayManager.Instance.statusUI.isActive)
        {
            ShowStatus showStatus = PlayManager.Instance.statusUI;

            if (PlayManager.Instance.characUI.isActive)
            {
                PlayManager.Instance.characUI.Init(false, _charac);
                PlayManager.Instance.characUI.Invoke("UpdateInform", 0.01f);

                EmptySingleton<p_PlayManager>.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);
            }

            showStatus.UpdateProfile(_charac);
        }

        // The PvP manager, the character line and the secret shop are notified only for non-PvP
        // changes.
        if (isPvp == false)
        {
            if(Singleton<PvpManager>.Instance != null)
            {
                Singleton<PvpManager>.Instance.SendCUSTOM_BornToAnother(_charac.privateIdx);
            }

            PlayManager.Instance.ShowCharacWord(targetNumber);

            if (Singleton<SecretShopManager>.Instance != null)
            {
                Singleton<SecretShopManager>.Instance.ComposedCharac(_charac, myId);
            }
        }

        _charac.run.UpdateTileBuff();
    }

	public void Set(int skillId){
		BaseSet (skillId);

        _sellPercentVal = new MySecurityFloat(80);

		mySkillInform = new Srlz_SkillInform (GameManager.Instance.GetSkillName (skillId), Localization.Get("@CS_EndureSell"), new object[]{ }, new Srlz_SkillInform.ParamType[]{ }, 0);
	}

    public override void UpdateSkillInformValue()
    {

    }
}
