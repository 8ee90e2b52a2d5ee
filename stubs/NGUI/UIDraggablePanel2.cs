// Stand-in for the game's NGUI list extension (UIDraggablePanel2): a vertically scrolled list on a
// UIPanel. Init makes one row per index, each a copy of TemplatePrefab under gridObj, laid out in
// cells by the UIGrid on gridObj (cellWidth x cellHeight, maxPerLine rows side by side; one row a
// line without a grid), and calls the callback with each row and its index. The scroll position is the
// panel object's local y (0 at the top, growing as the list moves up), with the panel's clip
// offset moved the other way.
using System.Collections.Generic;
using UnityEngine;

public class UIDraggablePanel2 : MonoBehaviour
{
	public delegate void ChangeIndexDelegate(UIListItem item, int index, bool isUpdateAll);

	public GameObject TemplatePrefab;
	public GameObject gridObj;
	/// <summary>Called at the end of every Init.</summary>
	public System.Action initAction;
	/// <summary>Called after the list was moved to a new position.</summary>
	public System.Action onStoppedMoving;

	readonly List<UIListItem> mItems = new List<UIListItem>();
	// Rows an Init left over, hidden, that the next Init shows and fills again.
	readonly List<UIListItem> mSpare = new List<UIListItem>();
	ChangeIndexDelegate mCallback;
	int mHeadIndex = 0;
	Vector3 mOrigin;
	bool mHasOrigin = false;

	void Awake()
	{
		KeepOrigin();
	}

	void KeepOrigin()
	{
		if (mHasOrigin) return;
		mHasOrigin = true;
		mOrigin = transform.localPosition;
	}

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	UIGrid grid
	{
		get { return gridObj != null ? gridObj.GetComponent<UIGrid>() : null; }
	}

	public int ItemCount
	{
		get { return mItems.Count; }
	}

	/// <summary>Rows side by side on one line.</summary>
	public int LineCount
	{
		get { UIGrid g = grid; return g != null && g.maxPerLine > 0 ? g.maxPerLine : 1; }
	}

	public float CellHeight
	{
		get { UIGrid g = grid; return g != null ? g.cellHeight : 200f; }
	}

	float CellWidth
	{
		get { UIGrid g = grid; return g != null ? g.cellWidth : 200f; }
	}

	/// <summary>The row at the top of the view.</summary>
	public UIListItem Head
	{
		get { return mHeadIndex < mItems.Count ? mItems[mHeadIndex] : null; }
	}

	/// <summary>
	/// Shows count rows: the rows made stay, rows beyond count are hidden and shown again (or new
	/// ones made from the template) when count grows. isStartFirst (the default) starts over: the
	/// list goes back to its top and every row is filled (isUpdateAll true). Without it the
	/// position stays and the kept rows are filled with isUpdateAll false (the others with true).
	/// </summary>
	public void Init(int count, ChangeIndexDelegate callback, bool isStartFirst = true)
	{
		KeepOrigin();
		mCallback = callback;
		if (isStartFirst) SetScroll(0f);
		RemoveItems(count < 0 ? 0 : count, false);

		int kept = mItems.Count;
		for (int i = kept; i < count; i++) mItems.Add(SpareOrNew(i));
		if (isStartFirst) kept = 0;
		Layout(0);
		mHeadIndex = HeadFromScroll();

		for (int i = 0; i < mItems.Count; i++)
			if (mCallback != null) mCallback(mItems[i], i, i >= kept);

		if (initAction != null) initAction();
	}

	UIListItem SpareOrNew(int index)
	{
		mSpare.RemoveAll(s => s.Target == null);
		if (mSpare.Count == 0) return MakeItem(index);
		UIListItem item = mSpare[mSpare.Count - 1];
		mSpare.RemoveAt(mSpare.Count - 1);
		item.Index = index;
		item.Target.name = index.ToString();
		item.Target.SetActive(true);
		return item;
	}

	UIListItem MakeItem(int index)
	{
		GameObject go = TemplatePrefab != null ? (GameObject)Instantiate(TemplatePrefab) : new GameObject();
		go.name = index.ToString();
		Transform t = go.transform;
		t.SetParent(gridObj != null ? gridObj.transform : transform);
		t.localScale = Vector3.one;
		go.SetActive(true);

		UIListItem item = new UIListItem();
		item.Target = go;
		item.Index = index;
		item.wii = go.GetComponent<WeaponIconItem>();
		item.ai = go.GetComponent<ArtifactItem>();
		foreach (cUIScrollListBase b in go.GetComponents<cUIScrollListBase>()) b.ListItem = item;
		return item;
	}

	// Places the rows in their cells, the row of index `first` (the start of a line) in the top
	// left cell.
	void Layout(int first)
	{
		int lineCount = LineCount;
		for (int i = 0; i < mItems.Count; i++)
		{
			GameObject go = mItems[i].Target;
			if (go == null) continue;
			int cell = i - first;
			int line = Mathf.FloorToInt((float)cell / lineCount);
			int column = cell - line * lineCount;
			go.transform.localPosition = new Vector3(column * CellWidth, -line * CellHeight, 0f);
		}
	}

	// Takes the rows from index `from` on off the list: hidden as spares, or destroyed (with the
	// spares; they leave gridObj at once).
	void RemoveItems(int from, bool destroy)
	{
		for (int i = mItems.Count - 1; i >= from; i--)
		{
			UIListItem item = mItems[i];
			mItems.RemoveAt(i);
			if (item.Target == null) continue;
			item.Target.SetActive(false);
			mSpare.Add(item);
		}
		if (destroy)
		{
			foreach (UIListItem item in mSpare)
				if (item.Target != null)
				{
					item.Target.transform.SetParent(null);
					Destroy(item.Target);
				}
			mSpare.Clear();
		}
		if (mHeadIndex >= mItems.Count) mHeadIndex = 0;
	}

	/// <summary>Destroys every row; isResetPosition (the default) also takes the list back to its top.</summary>
	public void RemoveAll(bool isResetPosition = true)
	{
		RemoveItems(0, true);
		mHeadIndex = 0;
		if (isResetPosition) SetScroll(0f);
	}

	/// <summary>
	/// Makes the row of that index the head: the rows are laid out again from it (the head row in
	/// the top cell, the rows before it above) and filled again with the current data (all of
	/// them, as every row exists here). Moving the panel to show them is left to the caller.
	/// </summary>
	public void SetIndexHeadtoTail(int headIndex, bool isUpdateAll = false)
	{
		mHeadIndex = headIndex < 0 ? 0 : (headIndex >= mItems.Count ? (mItems.Count > 0 ? mItems.Count - 1 : 0) : headIndex);
		Layout(mHeadIndex - mHeadIndex % LineCount);
		Refill(isUpdateAll);
	}

	/// <summary>Takes the head from the current position; with isUpdateAll fills every row again.</summary>
	public void UpdateCurrentPosition(bool isUpdateAll)
	{
		mHeadIndex = HeadFromScroll();
		if (isUpdateAll) Refill(true);
	}

	void Refill(bool isUpdateAll)
	{
		if (mCallback == null) return;
		for (int i = 0; i < mItems.Count; i++)
		{
			mItems[i].Index = i;
			mCallback(mItems[i], i, isUpdateAll);
		}
	}

	/// <summary>Moves the list to a share of its scroll range: 0 the top, 1 the bottom.</summary>
	public void MoveY(float percent)
	{
		percent = percent < 0f ? 0f : (percent > 1f ? 1f : percent);
		SetScroll(percent * MaxScroll());
		if (onStoppedMoving != null) onStoppedMoving();
	}

	/// <summary>As MoveY, for the vertical share y (this list does not move sideways).</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		MoveY(y);
	}

	/// <summary>Brings a position past either end back inside the list; true when it moved.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		KeepOrigin();
		float y = transform.localPosition.y - mOrigin.y;
		float clamped = y < 0f ? 0f : (y > MaxScroll() ? MaxScroll() : y);
		if (clamped == y) return false;
		SetScroll(clamped);
		return true;
	}

	float MaxScroll()
	{
		int lines = (mItems.Count + LineCount - 1) / LineCount;
		UIPanel p = panel;
		float view = p != null ? p.GetViewSize().y : Screen.height;
		float max = lines * CellHeight - view;
		return max > 0f ? max : 0f;
	}

	void SetScroll(float y)
	{
		KeepOrigin();
		transform.localPosition = new Vector3(transform.localPosition.x, mOrigin.y + y, transform.localPosition.z);
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x, -y);
	}

	int HeadFromScroll()
	{
		if (mItems.Count == 0) return 0;
		float y = transform.localPosition.y - mOrigin.y;
		int line = CellHeight > 0f ? Mathf.FloorToInt(y / CellHeight) : 0;
		int head = line * LineCount;
		return head < 0 ? 0 : (head >= mItems.Count ? mItems.Count - 1 : head);
	}
}
