/*
 * Pins the owner in place. Start stops its movement and allows attacking. In the play scene, Start
 * also marks the positions around the owner as used and, outside PvP, pushes nearby characters
 * away. Destroyed releases the marked positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaldaNix;

public sealed class FixPosition : D0_SkillBase {
    float _fixRange;

    IEnumerator Start() {
		InitStart();

		if(_charac.run != null){
            _charac.run.TargetPos = _charac.myPos;
            _charac.run.IsRunning = false;
			_charac.run.OriRunSpeed = 0;
			_charac.attack.IsCanAttack = true;
		}

		if (TaldaNixManager.IsScene ("Play") == false)
			yield break;

		// While a game is loading, it waits for loading to end, then holds run speed at 0 for 60
		// more frames and exits without marking positions or pushing anyone.
		if (GameManager.Instance.isLoadingIngame) {
			while (GameManager.Instance.isLoadingIngame) {
				yield return null;
			}

			for (int i = 0; i < 60; i++) {
				yield return null;
				_charac.run.OriRunSpeed = 0;
			}

			yield break;
		}
		
		if (_charac.run != null) {
            PlayManager.Instance.PushUsingPosSurround(_charac.run.MyLocation, _charac.myPos, _fixRange, true);

			if (_isPvp == false) {
				List<Character> _liCharac = CharacManager.Instance.characList;
				Vector2 myPos = _charac.myPos;

				for (int i = 0; i < _liCharac.Count; i++) {
					Vector2 dis = _liCharac [i].myPos - myPos;

					// Doubling y makes the push area an ellipse. The push equals the offset times
					// 4 divided by |dx|+|dy|, with that sum floored at 0.75. For example, an
					// offset of (1, 0.5) becomes (1,1), giving 2, so the target moves by (2,2).
					// The owner, at a zero offset, keeps its own position.
					dis.y = dis.y * 2;

					if ((dis.x * dis.x + dis.y * dis.y) < _fixRange * _fixRange) {
						float val = Mathf.Abs (dis.x) + Mathf.Abs (dis.y);

						if (val < 0.75f)
							val = 0.75f;

						float mulVal = 4 / val;

						_liCharac [i].run.TargetPos = _liCharac [i].myPos + (dis * (mulVal));
                    }
				}
			}
		}
	}

	public override void Destroyed (Component comp, bool isImmediate)
	{
		if (TaldaNixManager.IsScene ("Play") && _charac.run != null) {
            PlayManager.Instance.PushUsingPosSurround(_charac.run.MyLocation, _charac.myPos, _fixRange, false);
		}

		base.Destroyed (comp, isImmediate);
	}

	public void Set(int skillId, int matrix, float fixRange){
		BaseSet (skillId);
        _fixRange = fixRange;
		mySkillInform = new Srlz_SkillInform (GameManager.Instance.GetSkillName (skillId), Localization.Get("@CS_FixPosition"), new object[]{ matrix, matrix }, new Srlz_SkillInform.ParamType[2], 0);
	}

    public override void UpdateSkillInformValue()
    {

    }
}
