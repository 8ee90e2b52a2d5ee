/*
 * Keeps pools of hidden Unity objects keyed by object name. A name's first character picks a
 * bucket of MAX_STORAGE_COUNT slots in _listStorage, whose ObjData holds the loaded prefab, a
 * count of instances made and a cap. The same slot index selects that name's stack in stackList.
 * The make calls instantiate a copy, park it hidden at height 1000 and push it onto its stack, so
 * Pop or NoActivePop is how callers get a usable object. The delete calls empty stacks and release
 * the prefab once its count reaches zero. HidePushList and NoActivePopList form a second,
 * list-based pool that shares only Initial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Managing pool of various objects
//It makes and uses stack
public static class BaseObjPoolManager
{
	/// <summary>
	/// Number of per-name lists in the list-based pool; Initial allocates list with this many
	/// entries.
	/// </summary>
	private const int STACK_BUNDLE_COUNT = 40;
	/// <summary>
	/// Number of first-character buckets in the slot table.
	/// </summary>
	private const int MAX_STORAGE_TYPE = 130;
	/// <summary>
	/// Slots per bucket, so one first character can register at most this many names.
	/// </summary>
	private const int MAX_STORAGE_COUNT = 80;
	
	/// <summary>
	/// One synchronized stack of hidden instances per storage slot, created on first push and set
	/// back to null on delete.
	/// </summary>
	static private Stack[] stackList;
	static private List<ObjBase>[] list;
	
	/// <summary>
	/// Flat prefab table; slot = (int)firstChar * MAX_STORAGE_COUNT + order in which the name was
	/// registered under that character.
	/// </summary>
	static private ObjData[] _listStorage;
	/// <summary>
	/// Used-slot count per first character, which is also the next free offset in that bucket.
	/// </summary>
	static private int[] _listStorageP;
	
	/// <summary>
	/// Names for the list-based pool; a name's index here is its index into list.
	/// </summary>
	static private List<string> _listlistStorage;
	static private int _pushListPointer;
	
	
	/// <summary>
	/// Resets every pool, so calling it again discards all stored records and stacks; HidePush and
	/// HidePushList call it lazily when storage is null.
	/// </summary>
	public static void Initial()
	{
		_pushListPointer = 1;
		
		_listStorage = new ObjData[MAX_STORAGE_TYPE * MAX_STORAGE_COUNT];
		_listStorageP = new int[MAX_STORAGE_TYPE];
		
		_listlistStorage = new List<string>();
		
		stackList = new Stack[MAX_STORAGE_TYPE * MAX_STORAGE_COUNT];
		list = new List<ObjBase>[STACK_BUNDLE_COUNT];
		
		for(int i = 0; i < STACK_BUNDLE_COUNT; ++i)
			list[i] = new List<ObjBase>();
	}
	
	/// <summary>
	/// Scans only the used slots of the name's bucket, comparing full names, and returns the slot
	/// or -1. Example: "Arrow" has code 65, so slots 5200 up to 5200 + count - 1 are searched.
	/// </summary>
	private static int FindObjIdx(string objName)
	{
		int maxCount = -1;
		char c = objName[0];
		int catchIdx = (int)(c);
		int firstIdx = catchIdx * MAX_STORAGE_COUNT;
		// The two locks are taken separately, so the count read here is a snapshot for the scan
		// below.
		lock(_listStorageP)
		{
			maxCount = firstIdx + _listStorageP[catchIdx];
		}
		lock(_listStorage)
		{
			for(int i = firstIdx; i < maxCount; ++i)
				if(_listStorage[i].objName.CompareTo(objName) == 0)
					return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Makes one copy of the slot's prefab and stores it hidden in the pool; returns null if the
	/// prefab was released.
	/// </summary>
	private static ObjBase FinalMakeObj(Character deskCharac, int index)
	{
		GameObject loadedObj;
		lock(_listStorage)
		{
			loadedObj = _listStorage[index].loadedObj;
		}
		if(loadedObj == null)
			return null;
		GameObject go = GameObject.Instantiate(loadedObj) as GameObject;
		// Parks the copy far above play until HidePush deactivates it.
		go.transform.position = Vector3.up * 1000;
		
		ObjBase ret = go.GetComponent<ObjBase>();
		// Uses the prefab's name as the pool key, since Unity gives the instantiated copy a
		// "(Clone)" suffix.
		ret.SetName(loadedObj.name);
		
		if(deskCharac != null)
			deskCharac.AddMadeObj(ret);
		
		HidePush(loadedObj.name, ret);
		
		return ret;
	}
	
	/// <summary>
	/// Loads path + objName through Resources when the name is unknown or its prefab was released;
	/// otherwise reuses the cached prefab and counts one more instance. The returned object is
	/// already on its stack.
	/// </summary>
	public static ObjBase MakeObjFromPath(Character deskCharac, string path, string objName, int maxObjCount = 9999)
	{
		int idx = FindObjIdx(objName);
		if(idx < 0)
		{
			GameObject loadedObj = Resources.Load(path + objName) as GameObject;
			return MakeObjFromLoadedObj(deskCharac, loadedObj, maxObjCount);
		}
		
		lock(_listStorage)
		{
			if(_listStorage[idx].loadedObj == null)
			{
				GameObject loadedObj = Resources.Load(path + objName) as GameObject;
				return MakeObjFromLoadedObj(deskCharac, loadedObj, maxObjCount);
			}
			else
				_listStorage[idx].loadCount++;
		}
		return FinalMakeObj(deskCharac, idx);
	}
	
	/// <summary>
	/// A new name takes the next free slot of its bucket with loadCount 1. A known name is refused
	/// once loadCount reaches maxObjCount, else counted and its prefab refreshed. Example with cap
	/// 3: the fourth call returns null.
	/// </summary>
	public static ObjBase MakeObjFromLoadedObj(Character deskCharac, GameObject loadedObj, int maxObjCount = 9999)
	{
		if(loadedObj == null)
			return null;
		string objName = loadedObj.name;
		int idx = FindObjIdx(objName);
		if(idx < 0)
		{
			char c = objName[0];
			int catchIdx = (int)(c);
			int pointer = -1;
			lock(_listStorageP)
			{
				pointer = _listStorageP[catchIdx]++;
			}
			idx = catchIdx * MAX_STORAGE_COUNT + pointer;
			lock(_listStorage)
			{
				_listStorage[idx] = new ObjData(objName, 1, loadedObj, maxObjCount);
			}
		}
		else
		{
			lock(_listStorage)
			{
				if(_listStorage[idx].loadCount >= _listStorage[idx].maxObjCount)
					return null;
				_listStorage[idx].loadCount++;
				_listStorage[idx].loadedObj = loadedObj;
			}
		}
		return FinalMakeObj(deskCharac, idx);
	}
	
	/// <summary>
	/// Undoes one make. When the count reaches zero, the prefab reference is dropped and the stack
	/// is emptied and discarded without destroying its objects.
	/// </summary>
	public static void DeleteLoadedObj(string objectName)
	{
		int idx = FindObjIdx(objectName);
		if(idx < 0) return;
		bool isNeedDelete = false;
		lock(_listStorage)
		{
			// A count already at zero is left unchanged.
			if(_listStorage[idx].loadCount <= 0) return;
			if(--_listStorage[idx].loadCount <= 0)
			{
				_listStorage[idx].loadedObj = null;
				_listStorage[idx].loadCount = 0;  
				isNeedDelete = true;              
			}
		}
		if(isNeedDelete)
		{
			lock(stackList)
			{
				if(stackList[idx] == null) return;
				while(stackList[idx].Count > 0)
					stackList[idx].Pop();
				stackList[idx] = null;
			}
		}
	}
	
	/// <summary>
	/// Returns an instance to its pool. Unknown names are only hidden and logged, and a known name
	/// gets its stack on first use.
	/// </summary>
	public static void HidePush(string objectName, ObjBase objBase)
	{
		if(objBase == null || objectName == null)
			return;
		if(_listStorage == null)
			Initial();
		
		int i = -1;
		i = FindObjIdx(objectName);
		if(i < 0) {
			Debug.LogError("There is no obj = " + objectName);
			objBase.go.SetActive(false);
			objBase.tf.position = Vector3.up * 1000;
			return;
		}
		lock(stackList)
		{
			if(stackList[i] == null)
			{
				stackList[i] = Stack.Synchronized(new Stack());
			}
			stackList[i].Push(objBase);
		}
		objBase.go.SetActive(false);
		objBase.tf.position = Vector3.up * 1000;
	}
	
	/// <summary>
	/// Takes the most recently pushed instance, skipping null entries, and activates it before
	/// returning.
	/// </summary>
	public static ObjBase Pop(string objectName, Character needPreMakeCharac = null)
	{
		int index = -1;
		if(objectName == null || (index = FindObjIdx(objectName)) < 0)
			return null;
		ObjBase ret = null;
		bool lackObj = false;
		lock(stackList)
		{
			if(stackList[index] == null || stackList[index].Count <= 0)
				return null;
			while(true)
			{
				int stackCount = stackList[index].Count;
				if(stackCount <= 0)
					return null;
				else if(stackCount == 1)
				{
					ret = stackList[index].Pop() as ObjBase;
					if(ret == null) continue;
					// Taking the last instance marks the pool as empty so a replacement can be
					// requested below.
					lackObj = true;
				}
				else
				{
					ret = stackList[index].Pop() as ObjBase;
					if(ret == null) continue;
				}
				break;
			}
		}
		// A replacement is made only when a character is given, loadCount is below maxObjCount and
		// the prefab is still loaded.
		if(lackObj && needPreMakeCharac != null)
		{
			GameObject loadedObj = null;
			bool needLoadNewObj = false;
			lock(_listStorage)
			{
				if(_listStorage[index].loadCount >= _listStorage[index].maxObjCount)
					needLoadNewObj = true;
				else
					loadedObj = _listStorage[index].loadedObj;
			}
			if(!needLoadNewObj && loadedObj != null && ParallelManager.Instance != null)
				ParallelManager.Instance.Make(loadedObj, needPreMakeCharac);
		}
		ret.SetActive(true);

		
		return ret;
	}
	/// <summary>
	///  처음에 객체를 생성 할 때
	///  맨 처음 객체 생성자가 반드시 객체가 활성화(setActive(true)) 되는 상황이어야 한다.
	/// </summary>
	public static ObjBase NoActivePop(string objectName)
	{
		// Works like Pop but returns the instance still inactive and never requests a replacement;
		// returns null for unknown names or missing or empty stacks.
		int index = -1;
		if(objectName == null || (index = FindObjIdx(objectName)) < 0)
			return null;
		ObjBase ret;
		lock(stackList)
		{
			if(stackList[index] == null) 
				return null;
			while(true)
			{
				int stackCount = stackList[index].Count;
				if(stackCount <= 0)
					return null;
				ret = stackList[index].Pop() as ObjBase;
				if(ret == null) continue;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Destroys every pooled instance of the name at once, drops its stack, then removes one count
	/// through DeleteLoadedObj.
	/// </summary>
	public static void DeleteObj(string objectName)
	{
		if(objectName == null) return;
		int i = FindObjIdx(objectName);
		if(i < 0) return;
		lock(stackList)
		{
			if(stackList[i] == null) return;
			while(stackList[i].Count > 0)
			{
				ObjBase ob = stackList[i].Pop() as ObjBase;
				if(ob != null)
					GameObject.DestroyImmediate(ob.go);
			}
			stackList[i] = null;
			
		}
		// Only one count is removed, so the prefab stays cached while loadCount was above 1.
		DeleteLoadedObj(objectName);
	}
	
	/// <summary>
	/// Warms the pool: the made instance is left hidden on its stack, ready for Pop.
	/// </summary>
	public static void PreMakeObj(string path, string objectName, Character deskCharac, int maxObjCount = 9999)
	{
		if(path == null || objectName == null) return;
		MakeObjFromPath(deskCharac, path, objectName, maxObjCount);
	}
	/**************************************************************************/
	//#1_Pattern HidePushList + Pop
	//Just use List
	public static void HidePushList(string objectName, ObjBase ob)
	{
		if(ob == null || objectName == null)
			return;
		int index = -1;
		if(_listlistStorage == null)
			Initial();
		
		// A new name is appended and _pushListPointer is set to its index, which selects the list
		// that receives the object.
		index = _listlistStorage.IndexOf(objectName);
		if(index < 0)
		{
			_listlistStorage.Add(objectName);
			_pushListPointer = _listlistStorage.Count - 1;
		}
		
		if(index >= 0)
		{
			if(list[index] == null)
				list[index] = new List<ObjBase>();
			list[index].Add(ob);
		}
		else
			list[_pushListPointer].Add(ob);
		
		// Leaves the object hidden at height 1000, the same state HidePush produces.
		ob.tf.position = Vector3.up * 1000;
		ob.go.SetActive(false);
	}
	
	/// <summary>
	/// First in, first out: takes from the front, discards null entries, and returns the object
	/// inactive or null for unknown or empty names.
	/// </summary>
	public static ObjBase NoActivePopList(string objectName)
	{
		int i;
		if((i = _listlistStorage.IndexOf(objectName)) < 0)
		{
			return null;
		}
		if(list[i].Count == 0)
		{
			return null;
		}
		
		ObjBase ret = null;
		while(ret == null && list[i].Count > 0)
		{
			ret = list[i][0];
			list[i].RemoveAt(0);
		}
		return ret;
	}
	
	/// <summary>
	/// Per-name record of the loaded prefab, instances counted as made, and the cap that
	/// MakeObjFromLoadedObj and Pop compare against.
	/// </summary>
	private class ObjData
	{
		public string objName;
		public int loadCount;
		public int maxObjCount;
		public GameObject loadedObj;
		
		public ObjData(string objName_, int loadCount_, GameObject loadedObj_, int maxObjCount_)
		{
			objName = objName_;
			loadCount = loadCount_;
			loadedObj = loadedObj_;
			maxObjCount = maxObjCount_;
		}
	}
}
