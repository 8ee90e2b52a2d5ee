// Stand-in for NGUI's UIGrid: lays out its active children in cells of cellWidth x cellHeight,
// row by row (Horizontal: maxPerLine cells per row, 0 for one row) or column by column (Vertical),
// the first child at (0, 0), x growing right and y growing down. It lays out at Start, when
// repositionNow is set (next Update) and on Reposition. onCustomSort, when set, orders the
// children first; onReposition is called after each layout.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	// Inspector data.
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public bool repositionNow = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) children.Add(t);
		if (onCustomSort != null)
			children = children.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();

		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			int column = arrangement == Arrangement.Horizontal ? cell : line;
			int row = arrangement == Arrangement.Horizontal ? line : cell;
			Transform t = children[i];
			t.localPosition = new Vector3(column * cellWidth, -row * cellHeight, t.localPosition.z);
		}

		if (onReposition != null) onReposition();
	}
}
