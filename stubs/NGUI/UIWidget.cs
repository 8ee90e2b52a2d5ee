// Stand-in for NGUI's UIWidget: a rectangle of the interface with a colour, a depth, a size and a
// pivot, kept as set. Nothing is drawn, so no draw call is ever made for it (drawCall stays null)
// and OnFill is only there for the widgets that override it.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] Material mMaterial;
	UIDrawCall mDrawCall;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>The alpha as shown: the widget's own times its panel's.</summary>
	public float finalAlpha
	{
		get
		{
			UIPanel p = panel;
			return p != null ? mColor.a * p.alpha : mColor.a;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>Width and height in pixels, rounded to whole pixels, at least 2 each.</summary>
	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
		set
		{
			mWidth = Mathf.Max(2, Mathf.RoundToInt(value.x));
			mHeight = Mathf.Max(2, Mathf.RoundToInt(value.y));
		}
	}

	/// <summary>
	/// The rectangle in local space (left, bottom, right, top), placed around the pivot: a Center
	/// pivot of a 100 x 50 widget gives (-50, -25, 50, 25).
	/// </summary>
	public Vector4 drawingDimensions
	{
		get
		{
			float px = 0.5f, py = 0.5f;
			if (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) px = 0f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) px = 1f;
			if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) py = 0f;
			else if (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) py = 1f;
			float x0 = -px * mWidth, y0 = -py * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// <summary>The panel the widget belongs to: the nearest UIPanel on it or above it.</summary>
	public UIPanel panel
	{
		get { return gameObject == null ? null : GetComponentInParent<UIPanel>(); }
	}

	public UIDrawCall drawCall
	{
		get { return mDrawCall; }
	}

	public virtual Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	/// <summary>Fills the widget's geometry; a plain widget has none.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}
