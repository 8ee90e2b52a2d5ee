/*
 * Keeps deactivated GameObjects for reuse under string names, each name mapped once to a fixed
 * slot index. Push and Pop serve a last-in-first-out stack per name, while PushList and PopList
 * serve a first-in-first-out list per name. Push and PushList call Initial on first use, but the
 * pop methods and GetListLength read the dictionaries directly, so a push or Initial has to come
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Pools inactive objects by name; Push/Pop use stacks and PushList/PopList use lists, each with
/// its own name-to-index dictionary.
/// </summary>
public static class ObjectPoolManager
{
	private static Stack<GameObject>[] stackList;
	private static List<GameObject>[] list;
	
	private static Dictionary<string, int> _storage = null;
	private static Dictionary<string, int> _listStorage = null;
	private static int _pushPointer;
	private static int _pushListPointer;

	/// <summary>
	/// Resets every pool and name mapping; objects still pooled are dropped from the manager but
	/// not destroyed.
	/// </summary>
	public static void Initial()
	{
		_pushPointer = 0;
		_pushListPointer = 0;
		
		_storage = new Dictionary<string, int>();
		_listStorage = new Dictionary<string, int>();
		
		stackList = new Stack<GameObject>[40];
		for(int i = 0; i < 40; i ++)
		{
			stackList[i] = new Stack<GameObject>();
		}
		
		list = new List<GameObject>[10];
		for(int i = 0; i < 10; i ++)
		{
			list[i] = new List<GameObject>();
		}
	}
	
	
	public static void Push( string objectName, GameObject go )
	{
		if (go == null || objectName == null)
			return ;
		if (_storage == null)
		{
			Initial();
		}
		int key = -1;
		if (_storage.TryGetValue(objectName, out key))
		{
			// Pop nulls a slot when it hands out that slot's last object, so the stack is
			// recreated here.
			if( stackList[key] == null )
				stackList[key] = new Stack<GameObject>();
			stackList[key].Push(go);
		}			
		else
		{
			// A new name takes the next stack index.
			_storage.Add( objectName, _pushPointer );
			// _pushPointer rises by one per new name, so growing by ten slots is always enough.
			if( _pushPointer >= stackList.Length )
			{
				Stack<GameObject>[] temp = stackList;
				stackList = new Stack<GameObject>[stackList.Length + 10];
				for(int a = 0; a < temp.Length; a ++)
				{
					stackList[a] = temp[a];
				}
				for(int a = temp.Length; a < temp.Length + 10; a ++)
				{
					stackList[a] = new Stack<GameObject>();
				}
			}
			
			stackList[_pushPointer].Push(go);
			_pushPointer ++;
		}
		go.SetActive( false );
	}

	/// <summary>
	/// Returns the most recently pushed object, placed at pos in its parent's local space and
	/// activated. Taking the last one nulls the slot, and a destroyed object on top yields null
	/// after being popped.
	/// </summary>
	public static GameObject Pop( string objectName, Vector3 pos)
	{
		int key = -1;
		if (!_storage.TryGetValue(objectName, out key))
		{
			return null;
		}
		if( stackList[key] == null || stackList[key].Count <= 0 )
			return null;
		GameObject ret;
		if (stackList[key].Count <= 1)
		{
			ret = stackList[key].Pop();
			if (ret == null)
				return null;
			stackList[key] = null;
		}
		else
		{
			ret = stackList[key].Pop();
			if (ret == null)
				return null;
		}

		ret.transform.localPosition = pos;
		ret.SetActive( true );
		
		return ret;
	}
	
	/// <summary>
	/// Like Pop, but returns the object without moving or activating it.
	/// </summary>
	public static GameObject NoActivePop( string objectName)
	{
		int key = -1;
		if (!_storage.TryGetValue(objectName, out key))
		{
			return null;
		}
		if( stackList[key] == null )
			return null;
		
		if (stackList[key].Count <= 1)
		{
			GameObject ret = stackList[key].Pop();
			stackList[key] = null;
			return ret;
		}
		else
			return stackList[key].Pop();
	}
	
	/// <summary>
	/// Appends to the name's list; a new name takes the next list index, with the array grown by
	/// EnsureListSlot.
	/// </summary>
	public static void PushList( string objectName, GameObject go )
	{
		go.SetActive( false );
		if (_storage == null)
		{
			Initial();
		}
		int key = -1;
		if (_listStorage.TryGetValue(objectName, out key))
		{
			list[key].Add( go );
		}
		else
		{
			_listStorage.Add( objectName, _pushListPointer );
			EnsureListSlot(_pushListPointer);
			
			list[_pushListPointer].Add(go);
			_pushListPointer ++;
		}
	}
	
	/// <summary>
	/// Takes the oldest entry; RemoveAt(0) shifts the remaining entries, so the cost grows with
	/// list length.
	/// </summary>
	public static GameObject PopList( string objectName, Vector3 pos)
	{
		int key = -1;
		if (!_listStorage.TryGetValue(objectName, out key))
		{
			return null;
		}
		
		if( list[key].Count == 0 )
			return null;
		
		GameObject ret = list[key][0];
		if (ret == null)
			return null;
		list[key].RemoveAt(0);
		ret.transform.localPosition = pos;
		
		ret.SetActive( true );
		
		return ret;
	}
	
	public static GameObject NoActivePopList( string objectName)
	{
		int key = -1;
		if (!_listStorage.TryGetValue(objectName, out key))
		{
			return null;
		}
		
		if( list[key].Count == 0 )
			return null;
		
		GameObject ret = list[key][0];
		
		list[key].RemoveAt(0);
		
		return ret;
	}
	
	/// <summary>
	/// Returns 0 for an unknown name.
	/// </summary>
	public static int GetListLength(string objectName)
	{
		int length = 0;
		int key = -1;
		if (!_listStorage.TryGetValue(objectName, out key))
		{
			return 0;
		}
		length = list[key].Count;
		return length;
	}

	/// <summary>
	/// Grows ten slots at a time until index fits, filling the new slots with empty lists.
	/// </summary>
	private static void EnsureListSlot(int index)
	{
		while (index >= list.Length)
		{
			List<GameObject>[] temp = list;
			list = new List<GameObject>[temp.Length + 10];
			for (int a = 0; a < temp.Length; a++)
				list[a] = temp[a];
			for (int a = temp.Length; a < list.Length; a++)
				list[a] = new List<GameObject>();
		}
	}

	/// <summary>
	/// Instantiates count copies of prefab under parent and pushes each one, so they start inactive
	/// in the name's stack.
	/// </summary>
	public static void PreMakeObjs( string objName, GameObject parent, GameObject prefab, int count )
	{
		for(int i = 0; i < count; i ++)
		{
			GameObject go = (GameObject)MonoBehaviour.Instantiate(prefab);
			go.transform.parent = parent.transform;
			ObjectPoolManager.Push(objName, go);
		}
	}
	
}
