/*
 * Draws a diamond with four vertices (left, top, right, bottom) from an atlas sprite. Once, in
 * Start, it pushes or pops four points around that diamond with PlayManager when myFloor matches
 * the character's floor. ReMake and Refresh rebuild the mesh by re-running Awake, and ReMake loads
 * the atlas first if none is set. Start reads mesh vertices 1 and 2, so it depends on the mesh
 * Awake built.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class PathSprite : SpriteBase
{
	#region initailize update
	private bool _isStarted;
	public int myFloor;
	
	private void Awake()
	{
		if(BaseInitialize(FinalAwake))
			FinalAwake();
	}
	
	private void FinalAwake()
	{
		
		float move_x = 0.0f;
		float move_y = 0.0f;
		if(atlas)
		{
			UISpriteData sprite = atlas.GetSprite(spriteName);
			
			// When the name is not in the atlas, its last character is dropped and the lookup is
			// retried, so "road3" becomes "road". spriteName keeps the shortened name.
			if (sprite == null){
				spriteName = spriteName.Remove(spriteName.Length -1);
				sprite = atlas.GetSprite(spriteName);
			}
			
			spriteTopLeft.x = sprite.x;
			spriteTopLeft.y = sprite.y;
			spriteSize.x = sprite.width;
			spriteSize.y = sprite.height;
			
			switch(subPixel)
			{
			case SubPixel.left:
				spriteTopLeft.x += 1.0f;
				spriteSize.x -= 1.0f;
				break;
			case SubPixel.all:
				spriteTopLeft.x += 1.0f;
				spriteTopLeft.y += 1.0f;
				spriteSize.x -= 2.0f;
				spriteSize.y -= 2.0f;
				break;
			}
			
			move_x = sprite.paddingLeft - sprite.paddingRight;
			// move_y = paddingBottom - paddingTop, applied at half size in the same way as move_x.
			move_y = sprite.paddingBottom - sprite.paddingTop;
		}
		
		if(spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			// The vertices sit at the midpoints of the sprite rectangle's edges: 0 left, 1 top, 2
			// right, 3 bottom. All are shifted by half the padding difference.
			_mesh.vertices = new Vector3[]
			{
				new Vector3(-spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, move_y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3(0.0f + move_x * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f + move_y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3(spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, move_y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3(0.0f + move_x * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f + move_y * scale.y * 0.5f) * _pixelPerWorldUnit}
			;
		}
		
		// Two triangles split the diamond along its left-right diagonal.
		_mesh.triangles = new int[] {0,1,3,3,1,2};
		_mesh.uv = new Vector2[]
		{
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y))};
		
		_mesh.Optimize();
		_mesh.RecalculateNormals();	
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
	}
	
	
	public void Start()
	{
		// Start is public and may be called again, so the flag makes the registration happen only
		// once.
		if(_isStarted)
			return;
		_isStarted = true;
		
		if(PlayManager.Instance != null)
		{
			if(PlayManager.Instance.characFloor != myFloor)
				return;
			Transform trans = transform;
			Vector2 move = trans.localPosition;
			// Local y is rebuilt from x as x*0.5, plus 2.828427 per floor, plus 0.5. For example,
			// x=4 on floor 1 gives 2+2.828427+0.5=5.328427. pos is the world position moved
			// vertically by the difference from the current local y.
			move.y = move.x * 0.5f;
			move.y += 2.828427f * myFloor + 0.5f;
			Vector2 pos = Vector3.up * (move.y - trans.localPosition.y) + trans.position;
			
			// Vertex 2's x and vertex 1's y give the diamond's half-width and half-height,
			// including the padding shift. Both are scaled by lossyScale.x and 0.6.
			Vector2 width = new Vector2(_mesh.vertices[2].x, _mesh.vertices[1].y) * trans.lossyScale.x * 0.6f;
			Location loc = PlayManager.Instance.GetLocation(pos);
			
			// Sprite names starting with 'c' pop the four points; any other name pushes them with
			// 10.
			if(spriteName[0] != 'c')
			{
				// The points sit above pos (1.3), to its left, below it (-0.3) and to its right.
				// The side points are at half height, 0.8 of the half-width out.
				PlayManager.Instance.PushUsingPos(loc, pos + new Vector2(0, width.y * 1.3f), 10);
				PlayManager.Instance.PushUsingPos(loc, pos + new Vector2(-width.x * 0.8f, width.y * 0.5f), 10);
				PlayManager.Instance.PushUsingPos(loc, pos + new Vector2(0, width.y * -0.3f), 10);
				PlayManager.Instance.PushUsingPos(loc, pos + new Vector2(width.x * 0.8f, width.y * 0.5f), 10);
			}
			else
			{
				PlayManager.Instance.PopUsingPos(loc, pos + new Vector2(0, width.y * 1.3f), true);
				PlayManager.Instance.PopUsingPos(loc, pos + new Vector2(-width.x * 0.8f, width.y * 0.5f), true);
				PlayManager.Instance.PopUsingPos(loc, pos + new Vector2(0, width.y * -0.3f), true); 
				PlayManager.Instance.PopUsingPos(loc, pos + new Vector2(width.x * 0.8f, width.y * 0.5f), true); 
			}
		}
	}
	
	public void ReMake(string name)
	{
		// With no atlas, the name check and rebuild run inside LoadAtlas's callback. An unknown
		// name leaves spriteName unchanged, but the mesh is still rebuilt.
		if(atlas == null)
			LoadAtlas(()=>{ if(atlas.GetSprite(name) != null){spriteName = name;} Awake();});
		else
		{
			if(atlas.GetSprite(name) != null)
			{
				spriteName = name;
			}
			Awake();
		}
		
	}
	#endregion
	
	#region interface
	public override void Refresh ()
	{
		// Rebuilds the mesh from the current spriteName.
		Awake ();
	}
	#endregion
	
}
