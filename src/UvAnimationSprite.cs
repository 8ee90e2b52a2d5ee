/*
 * Plays a keyframed animation on a quad sprite by moving its corners and UVs inside the quad it
 * had when enabled. OnEnable rebuilds the sprite, snapshots that quad into startVertices and
 * startUvs, shows key 0 and measures the gap to key 1. FixedUpdate then counts ticks: between keys
 * it blends the previous and current key rectangles, and once the gap is used up it snaps to the
 * current key and moves on. At the last key it loops back to key 0, or stops and may pool or
 * deactivate the object or its parent.
 */
using UnityEngine;

public sealed class UvAnimationSprite : SpriteBase
{
	public bool isParentDestroy;
	public bool isPushToObjectPool;
	public bool isDestroy;
	public bool isLoop;
	/// <summary>
	/// Tick number of each key; the gap between neighbours sets how many FixedUpdate calls a
	/// segment lasts, and at least two entries are needed since OnEnable reads frame[1].
	/// </summary>
	public int[] frame;
	/// <summary>
	/// Each key in uvs and vertices is a rectangle as fractions of the start quad: x and y are left
	/// and top offsets, z and w are width and height.
	/// </summary>
	public Vector4[] uvs;
	public PosEaseType[] easeType;
	public Vector4[] vertices;
	bool isFinished;
	/// <summary>
	/// Index of the key being moved towards; the key blended from is pointer - 1.
	/// </summary>
	int pointer;
	/// <summary>
	/// FixedUpdate calls since the last key was reached.
	/// </summary>
	int fixedCount;
	int nextFrame;
	Vector3[] startVertices;
	Vector2[] startUvs;
	/// <summary>
	/// Reciprocal of nextFrame, so fixedCount times it gives the blend fraction.
	/// </summary>
	float oneDivideNextFrame;
	Vector3[] _verticeVec;
	Vector2[] _uvVec;
	Color[] _myColors;
	Transform _tf;
	bool _isAwake;

	public void Awake()
	{
		// RemakeSprite may call Awake first, so the flag stops a second setup.
		if(_isAwake)
			return;
		_isAwake = true;

		_tf = gameObject.GetComponent<Transform>();

		_myColors = new Color[]{Color.white, Color.white, Color.white, Color.white};
		startVertices = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero};
		startUvs = new Vector2[]{Vector2.zero, Vector2.zero, Vector2.zero,Vector2.zero};
			
		if(BaseInitialize(FinalAwake))
		{
			FinalAwake();
		}
		else
		{
			// When setup is deferred, zero arrays are put in place so the snapshot in OnEnable and
			// the in-place writes in Remake have arrays to use.
			if(_verticeVec == null)
			{
				_verticeVec = new Vector3[]{Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
			}
			if(_uvVec == null)
			{
				_uvVec = new Vector2[]{Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero};
			}
		}
	}
	
	/// <summary>
	/// Builds a centred quad whatever spriteOrientation is, with v flipped because atlas rows count
	/// from the top, then sets _isInitedSB so RemakeSprite will proceed.
	/// </summary>
	void FinalAwake()
	{
		float plusX = 0f;
		float plusY = 0f;
		
		if(atlas)
		{
			UISpriteData spriteData = atlas.GetSprite(spriteName);
			spriteTopLeft.x = spriteData.x;
			spriteTopLeft.y = spriteData.y;
			spriteSize.x = spriteData.width;
			spriteSize.y = spriteData.height;
				
			plusX = spriteData.paddingLeft - spriteData.paddingRight;
			plusY = spriteData.paddingBottom - spriteData.paddingTop;
		}
		
		_verticeVec = new Vector3[]{new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit};

		_mesh.vertices = _verticeVec;
		_mesh.triangles = new int[]{0, 1, 3, 0, 3, 2};
		
		_uvVec = new Vector2[]{new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)), 
			new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*spriteTopLeft.y), 
			new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)), 
			new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*spriteTopLeft.y)};
		_mesh.uv = _uvVec;
		
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		
		_mf.sharedMesh = _mesh;
		_isInitedSB = true;

	}

	public void RemakeSprite(string sname)
	{
		try
		{

			spriteName = sname;

			// Before Awake the call only stores the name and runs Awake, which builds the mesh
			// from that name; no remake follows.
			if(_isAwake == false)
			{
				Awake();
				return;
			}

			// Until base setup has finished there is no mesh to update, so the call is dropped.
			if(_isInitedSB == false)
				return;

			_renderer.sharedMaterial = spriteMaterial;
			
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;

			if(atlas == null)
			{
				LoadAtlas(()=>
				{
					Remake();
				});
			}
			else
			{
				Remake();
			}
		}
		catch(System.Exception e)
		{
			// Any exception during the remake is logged with the requested name rather than
			// rethrown.
			Debug.LogError("Uv Remake Err, Name =" + sname + "\n" + e);
		}
	}

	/// <summary>
	/// Overwrites the existing vertex and UV arrays in place for the new sprite; the triangles set
	/// in FinalAwake still apply.
	/// </summary>
	void Remake()
	{
		UISpriteData spriteData = atlas.GetSprite(spriteName);
		spriteTopLeft.x = spriteData.x;
		spriteTopLeft.y = spriteData.y;
		spriteSize.x = spriteData.width;
		spriteSize.y = spriteData.height;
		float plusX = spriteData.paddingLeft - spriteData.paddingRight;
		float plusY = spriteData.paddingBottom - spriteData.paddingTop;
		
		_verticeVec[0] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		_verticeVec[1] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		_verticeVec[2] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		_verticeVec[3] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		_mesh.vertices = _verticeVec;

		_uvVec[0] = new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)); 
		_uvVec[1] = new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*spriteTopLeft.y);
		_uvVec[2] = new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y));
		_uvVec[3] = new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*spriteTopLeft.y);
		_mesh.uv = _uvVec;

		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
	}
	
	public Color MyColor
	{
		set
		{
			for(int i = 0; i < 4; ++i)
			{
				_myColors[i] = value;
			}
			_mesh.colors = _myColors;
		}
	}
	
	void OnEnable()
	{
		isFinished = false;
		// Counters restart so each enable plays from key 0.
		pointer = 0;
		fixedCount = 0;
		nextFrame = 0;
		RemakeSprite(spriteName);

		// The freshly rebuilt quad becomes the reference that every key rectangle is measured
		// against.
		for(int i = 0; i < 4; ++i)
		{
			startVertices[i] = _verticeVec[i];
			startUvs[i] = _uvVec[i];
		}
		
		SetMesh(vertices[pointer], uvs[pointer]);
		
		pointer++;
		
		// Example: frame {0, 10, 30} gives nextFrame 10 and oneDivideNextFrame 0.1 for the first
		// segment.
		nextFrame = frame[pointer] - frame[pointer - 1];
		oneDivideNextFrame = 1f / nextFrame;
	}
	
	void FixedUpdate()
	{
		if(isFinished)
			return;
		
		// Gap used up: snap exactly to the target key, then move the target on to the next key.
		if(fixedCount >= nextFrame)
		{
			fixedCount = 0;
			
			SetMesh(vertices[pointer], uvs[pointer]);
			
			pointer++;
			if(pointer >= frame.Length)
			{
				// Setting nextFrame to 0 makes the very next tick snap to key 0 and recompute the
				// gap from frame[1].
				if(isLoop)
				{
					// 반복 할 경우 처음 값 부터 다시 시작
					pointer = 0;
					fixedCount = 0;
					nextFrame = 0;
				}
				else
				{
					// 반복이 아닐 경우 종료
					isFinished = true;
					// The object is pooled or deactivated only when isDestroy is set; the parent
					// is used instead when isParentDestroy is set.
					if(isDestroy)
					{
						if(isPushToObjectPool)
						{
							if(isParentDestroy)
							{
								ObjectPoolManager.Push(_tf.parent.gameObject.name, _tf.parent.gameObject);
							}
							else
							{
								ObjectPoolManager.Push(gameObject.name, gameObject);
							}
						}
						else
						{
							if(isParentDestroy)
							{
								_tf.parent.gameObject.SetActive(false);
							}
							else
							{
								gameObject.SetActive(false);
							}
						}
					}
				
					// Returning skips the fixedCount increment, and isFinished stops later ticks,
					// leaving the sprite on the last key.
					return;
				}
			}
			else
			{
				nextFrame = frame[pointer] - frame[pointer - 1];
				oneDivideNextFrame = 1f / nextFrame;
			}
		}
		else
		{
			// Set mesh
			switch(easeType[pointer])
			{
			case PosEaseType.Linear:
				// The blend fraction is fixedCount/nextFrame: with a gap of 10, tick 4 gives 0.4
				// of the way from key pointer-1 to key pointer. A pointer of 0 wraps to the last
				// key.
				int preV = pointer - 1;		// previous vertices point
				
				// 처음일 경우
				if(preV < 0)
					preV = vertices.Length - 1;
				
				Vector4 lModifyPos = linear(vertices[preV],
				                            vertices[pointer],
				                            oneDivideNextFrame * fixedCount);
				
				Vector4 lModityUvs = linear(uvs[preV],
				                            uvs[pointer],
				                            oneDivideNextFrame * fixedCount);
				
				SetMesh(lModifyPos, lModityUvs);
				break;
				
			case PosEaseType.EaseInCubic:
				easeInQuad(oneDivideNextFrame * fixedCount);
				break;
				
			case PosEaseType.EaseOutCubic:
				easeOutQuad(oneDivideNextFrame * fixedCount);
				break;
			}
		}
		fixedCount++;
	}
	
	/// <summary>
	/// Component-wise interpolation; value is not clamped, so values outside 0..1 extrapolate.
	/// </summary>
	Vector4 linear(Vector4 startRect, Vector4 endRect, float value)
	{
		return startRect + (endRect - startRect)*value;
	}

	void easeInQuad(float value)
	{
	}

	void easeOutQuad(float value)
	{
	}
	
	/// <summary>
	/// Maps a key rectangle onto the start quad: left edge at fraction x, right edge at x+z, top
	/// edge y down from the top and bottom edge y+w down. Example: (0,0,1,1) returns the start quad
	/// exactly, and (0.5,0,0.5,1) gives its right half.
	/// </summary>
	void SetMesh(Vector4 normaliziedVertices, Vector4 normalizedUvs)
	{	
		_verticeVec[0] = new Vector3(startVertices[0].x + (startVertices[2].x - startVertices[0].x)*(normaliziedVertices.x),
		                                                    startVertices[0].y - (startVertices[0].y - startVertices[1].y)*(1f - (normaliziedVertices.y + normaliziedVertices.w)));
		_verticeVec[1] = new Vector3(startVertices[1].x + (startVertices[3].x - startVertices[1].x)*(normaliziedVertices.x ),
		                                                    startVertices[1].y + (startVertices[0].y - startVertices[1].y)*(normaliziedVertices.y));
		_verticeVec[2] = new Vector3(startVertices[2].x - (startVertices[2].x - startVertices[0].x)*(1f - (normaliziedVertices.x + normaliziedVertices.z)),
		                                                    startVertices[2].y - (startVertices[2].y - startVertices[3].y)*(1f - (normaliziedVertices.y + normaliziedVertices.w)));
		_verticeVec[3] = new Vector3(startVertices[3].x - (startVertices[3].x - startVertices[1].x)*(1f - (normaliziedVertices.x + normaliziedVertices.z)),
		                                                    startVertices[3].y + (startVertices[2].y - startVertices[3].y)*(normaliziedVertices.y));
		_mesh.vertices = _verticeVec;

		// UVs are cut from the start UV rectangle by the same rule, so the shown texture region
		// shifts and shrinks with the quad.
		_uvVec[0] = new Vector2(startUvs[0].x + (startUvs[2].x - startUvs[0].x)*(normalizedUvs.x),
		                                                    startUvs[0].y - (startUvs[0].y - startUvs[1].y)*(1f - (normalizedUvs.y + normalizedUvs.w)));
		_uvVec[1] = new Vector3(startUvs[1].x + (startUvs[3].x - startUvs[1].x)*(normalizedUvs.x),
		                                                    startUvs[1].y + (startUvs[2].y - startUvs[3].y)*(normalizedUvs.y));
		_uvVec[2] = new Vector3(startUvs[2].x - (startUvs[2].x - startUvs[0].x)*(1f - (normalizedUvs.x + normalizedUvs.z)),
		                                                    startUvs[2].y - (startUvs[0].y - startUvs[1].y)*(1f - (normalizedUvs.y + normalizedUvs.w)));
		_uvVec[3] = new Vector3(startUvs[3].x - (startUvs[3].x - startUvs[1].x)*(1f - (normalizedUvs.x + normalizedUvs.z)),
		                                                    startUvs[3].y + (startUvs[2].y - startUvs[3].y)*(normalizedUvs.y));
		_mesh.uv = _uvVec;
	}
}
