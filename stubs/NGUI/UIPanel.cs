// Stand-in for NGUI's UIPanel: the root of a group of widgets, with its own alpha, depth, clip
// offset and view size. NGUI sets the render queue of a panel's draw calls every LateUpdate; here
// each LateUpdate passes the panel's starting render queue to addedSetRenderQueue (the game's
// hook for renderers that follow the panel).
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	// Inspector data: the clipped area (centre x, y, width, height); a zero size means no clipping.
	public Vector4 baseClipRegion;
	public int startingRenderQueue = 3000;

	public System.Action<int> addedSetRenderQueue;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The size of the clipped area, or of the screen when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	void LateUpdate()
	{
		if (addedSetRenderQueue != null) addedSetRenderQueue(startingRenderQueue);
	}
}
