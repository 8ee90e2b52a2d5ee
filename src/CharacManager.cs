/*
 * Keeps a registry of characters and fades characters near the focused one. TransparentizeSurround
 * first restores the previously faded set, then fades every other character within 8 units and
 * remembers them for OpacifySurround. IsExistCharac looks for a non-clone character with a given
 * id after letting listed ids each skip one match.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacManager : MonoBehaviour {

	public List<Character> characList;
	public Character[] characArr;
	
	private List<Character> _transparentizeCharacs;
	private static CharacManager _instance;
	
	public System.Action<Character> buffAction;
	
	void Awake()
	{
		// The last Awake sets the shared instance.
		_instance = this;
		characList = new List<Character>();
		characArr = new Character[100];
		_transparentizeCharacs = new List<Character>();
	}
	
	public void TransparentizeSurround()
	{
		OpacifySurround();
		
		Character curFocusing = PlayManager.Instance.focusingCharac;
		if(curFocusing == null)
			return;
		Vector2 pos = curFocusing.myPos;
		const float range = 8;
		for(int i = 0; i < characList.Count; ++i)
		{
			Character beCharac = characList[i];
			if(curFocusing == beCharac) continue;
			
			float distance = Vector2.Distance(beCharac.myPos, pos);
			if(distance < range)
			{
				
				_transparentizeCharacs.Add(beCharac);
				beCharac.UpdateStatus(true, Character.StatusType.halfTrans);
			}
		}
	}
	public void OpacifySurround()
	{
		for(int i = 0; i < _transparentizeCharacs.Count; ++i)
		{
			_transparentizeCharacs[i].UpdateStatus(false, Character.StatusType.halfTrans);
		}
		_transparentizeCharacs.Clear();
	}
	
	/// <summary>
	/// exceptIdxs needs at least four entries, and the first -1 ends it; without a -1 in the first
	/// four, nothing is excepted. Each excepted id skips one non-clone match and is swap-removed,
	/// changing the caller's array. Example: privateId 3 with {3,-1,…} skips the first id-3
	/// character; a second one returns true.
	/// </summary>
	public bool IsExistCharac(int privateId, int[] exceptIdxs)
	{
		int listCount = characList.Count;
		
		int exptCount = 0;
		for(int i = 0; i < 4; ++i)
			if(exceptIdxs[i] == -1)
			{
				exptCount = i;
				break;
			}
		
		for(int i = 0; i < listCount; ++i)
		{
			bool isExcepted = false;
			for(int k = 0; k < exptCount; ++k)
			{
				if(exceptIdxs[k] == characList[i].id && 
					!characList[i].IsContain(Character.CharacType.Clone))
				{
					exptCount--;
					exceptIdxs[k] = exceptIdxs[exptCount];
					isExcepted = true;
					break;
				}
			}
			if(isExcepted)
				continue;
			if(characList[i].id == privateId && 
				!characList[i].IsContain(Character.CharacType.Clone))
				return true;
		}
		return false;
	}
	
	public static CharacManager Instance
	{
		get { return _instance; }
	}
}
