/*
 * Plays a flipbook animation on one quad, one frame per atlas sprite named spriteName followed by
 * the frame index, from 0 to motionCount - 1. Awake and FinalAwake build per-frame vertex and UV
 * arrays; vertices are offset by each sprite's padding around the pivot chosen by
 * spriteOrientation. OnEnable, also reached through Reset, shows the first frame (or the last when
 * isOpposite is set) and resets the counters. FixedUpdate then waits waitFrame steps, advances one
 * frame every intervalFrame steps and holds the end for sustainFrame more steps. Finally it either
 * just stops, or returns this object or its parent to a pool, or deactivates it.
 */
using UnityEngine;

public sealed class ParticleSprite : SpriteObjBase
{
    /// <summary>
    /// At the end, pool the object instead of deactivating it; isBaseObj chooses ParallelManager
    /// over ObjectPoolManager.
    /// </summary>
    public bool isPushToObjectPool;
    public bool isBaseObj;
    /// <summary>
    /// Makes the parent, not this object, the one pooled or deactivated at the end; Awake also
    /// strips "(Clone)" from the parent's name.
    /// </summary>
    public bool includeParent;
    /// <summary>
    /// Plays the frames from last to first.
    /// </summary>
    public bool isOpposite;
    /// <summary>
    /// At the end, stop animating and leave the object as it is.
    /// </summary>
    public bool isNoDestroy;
    /// <summary>
    /// Detach from the parent at the end, before pooling or deactivating.
    /// </summary>
    public bool isParentNullWhenEnd;
    /// <summary>
    /// Fixed steps per frame; values of 1 or less advance the animation every step.
    /// </summary>
    public int intervalFrame;
    /// <summary>
    /// Fixed steps to wait after enabling before the timer starts.
    /// </summary>
    public int waitFrame;
	/// <summary>
	/// Extra fixed steps spent on the last frame before ending.
	/// </summary>
	public int sustainFrame;

    /// <summary>
    /// One four-corner array per frame, indexed by frame number; OnEnable skips showing a frame
    /// while this is null.
    /// </summary>
    Vector3[][] verticeVec = null;
    Vector2[][] uvVec;
    /// <summary>
    /// Number of frames, and the length of both frame tables.
    /// </summary>
    public int motionCount;

    /// <summary>
    /// Quad placed on the mesh right after FinalAwake, sized from frame 0's sprite.
    /// </summary>
    Vector3[] oriVertice;
    Vector2[] oriUv;
    /// <summary>
    /// Names with "(Clone)" removed, used as keys when pooling.
    /// </summary>
    string s_MyName;
    string s_ParentName;
    int _waitCount;
	int _sustainCount;
    int _timer;
    /// <summary>
    /// Number of frames shown so far in this run.
    /// </summary>
    int _motionCount;
    bool _isEnd;
    void Awake()
    {
        base.Awake();
        // The stripped name is also written back to the object; s_MyName is the key it is pooled
        // under.
        s_MyName = this.gameObject.name.Replace("(Clone)", string.Empty);
        this.gameObject.name = s_MyName;
        if (includeParent)
        {
            s_ParentName = tf.parent.name.Replace("(Clone)", string.Empty);
            tf.parent.name = s_ParentName;
        }
        
        // The tables are sized before BaseInitialize so that FinalAwake can fill them.
        uvVec = new Vector2[motionCount][];
        verticeVec = new Vector3[motionCount][];
        // FinalAwake is handed to BaseInitialize and runs now when that returns true. Otherwise
        // every empty frame slot and oriVertice get a zero quad, so OnEnable and FixedUpdate
        // always have arrays to assign.
        if (BaseInitialize(FinalAwake)) FinalAwake();
        else
        {
            for (int i = 0; i < motionCount; i++)
            {
                if (uvVec[i] == null)
                {
                    uvVec[i] = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
                }
                if (verticeVec[i] == null)
                {
                    verticeVec[i] = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
                }
            }
            if (oriVertice == null)
            {
                oriVertice = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero};
            }
        }
    }

    void FinalAwake()
    {
        Vector2 tileSize; 
        Vector2 tileTopLeft;
        if (atlas)
        {
            // Frame 0's sprite, spriteName + "0", sets the size and offset of the initial quad.
            UISpriteData tileData = atlas.GetSprite(spriteName + '0');
            tileTopLeft.x = tileData.x;
            tileTopLeft.y = tileData.y;
            tileSize.x = tileData.width;
            tileSize.y = tileData.height;

            // Padding differences move the trimmed tile to where the untrimmed one would sit. For
            // example, paddingLeft 4 and paddingRight 0 at scale 1 shift the quad 2 pixels right
            // before conversion by _pixelPerWorldUnit.
            float paddingHor = tileData.paddingLeft - tileData.paddingRight;
            float paddingVer = tileData.paddingBottom - tileData.paddingTop;

            if (this.spriteOrientation == SpriteOrientation.MiddleCenter)
            {
                oriVertice = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                       new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit};
            }
            else if (this.spriteOrientation == SpriteOrientation.BottomCenter)
            {
                // BottomCenter puts the bottom edge on the pivot, moved by the full vertical
                // padding difference; TopCenter does the same with the top edge.
                oriVertice = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y + paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y + paddingVer * scale.y) * _pixelPerWorldUnit};
            }
            else if (this.spriteOrientation == SpriteOrientation.TopCenter)
            {
                oriVertice = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y  + paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y + paddingVer * scale.y) * _pixelPerWorldUnit,
                                       new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, paddingVer * scale.y) * _pixelPerWorldUnit};
            }
            else
            {
                // Any other orientation only logs an error and leaves oriVertice unchanged.
                Debug.LogError("SpriteOri = "+this.spriteOrientation);
            }
        }
        else
        {
            // Without an atlas, the quad is spriteSize centered on the pivot.
            oriVertice = new Vector3[]{ new Vector3(-spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
                                       new Vector3(-spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
                                       new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
                                       new Vector3(spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f };
        }
     
        // The initial UVs come from spriteTopLeft and spriteSize rather than from frame 0's data;
        // y is flipped because atlas y runs down from the top.
        oriUv = new Vector2[]{new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1 - 1.0f / _texHeight * (spriteTopLeft.y+spriteSize.y)),
                              new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1 - 1.0f / _texHeight * (spriteTopLeft.y)),
                              new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1.0f / _texHeight * (spriteTopLeft.y+spriteSize.y)),
                              new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1.0f / _texHeight * (spriteTopLeft.y))};
        Initial();
        // The vertices are already in place, so the two triangles (0,1,3) and (0,3,2) only
        // reference indices 0 to 3.
        _mesh.triangles=new int[]{0,1,3,0,3,2};
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _mesh.Optimize();
        _mf.sharedMesh = _mesh;
 
        if (atlas)
        {
            for (int i = 0; i < motionCount; i++)
            {

                // Frame i reads the sprite named spriteName + i; for example, frame 3 of "boom"
                // reads "boom3".
                UISpriteData tileData = atlas.GetSprite(spriteName + i.ToString());
                tileTopLeft.x = tileData.x;
                tileTopLeft.y = tileData.y;
                tileSize.x = tileData.width;
                tileSize.y = tileData.height;
                uvVec[i] = new Vector2[]{new Vector2(1.0f / _texWidth * tileTopLeft.x, 1 - 1.0f / _texHeight * (tileTopLeft.y+tileSize.y)),
                                      new Vector2(1.0f / _texWidth * tileTopLeft.x, 1 - 1.0f / _texHeight * (tileTopLeft.y)),
                                      new Vector2(1.0f / _texWidth * (tileTopLeft.x + tileSize.x), 1 - 1.0f / _texHeight * (tileTopLeft.y+tileSize.y)),
                                      new Vector2(1.0f / _texWidth * (tileTopLeft.x + tileSize.x), 1 - 1.0f / _texHeight * (tileTopLeft.y))};

                // Horizontal padding shifts every frame as it does for the initial quad. For
                // BottomCenter and TopCenter the vertical edge stays on the pivot with no padding
                // shift, and other orientations leave the slot unset.
                float paddingHor = tileData.paddingLeft - tileData.paddingRight;
                float paddingVer = tileData.paddingBottom - tileData.paddingTop;
                if (this.spriteOrientation == SpriteOrientation.MiddleCenter)
                {
                    verticeVec[i] = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                          new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y * 0.5f + paddingVer * scale.y * 0.5f) * _pixelPerWorldUnit};
                }
                else if (this.spriteOrientation == SpriteOrientation.BottomCenter)
                {
                    verticeVec[i] = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, 0 * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, 0 * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, tileSize.y * scale.y ) * _pixelPerWorldUnit};
                }
                else if (this.spriteOrientation == SpriteOrientation.TopCenter)
                {
                    verticeVec[i] = new Vector3[]{new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(-tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, 0 * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, -tileSize.y * scale.y) * _pixelPerWorldUnit,
                                          new Vector3(tileSize.x * scale.x * 0.5f + paddingHor * scale.x * 0.5f, 0 * scale.y) * _pixelPerWorldUnit};
                }
            }
        }else
        {
            // Without an atlas every frame is a zero quad, so the animation runs but its frames
            // have no area.
            for (int i = 0; i < verticeVec.Length; i++)
            {
                verticeVec[i] = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero};
                uvVec[i] = new Vector2[]{Vector2.zero,Vector2.zero,Vector2.zero,Vector2.zero};
            }
        }
    }

    void Initial()
    {
        _mesh.vertices = oriVertice;
        _mesh.uv = oriUv;
    }

    void OnEnable()
    {
        // Shows the starting frame again, so re-enabling restarts from the beginning (from the end
        // when isOpposite is set).
        if (verticeVec != null)
        {
            if (isOpposite)
            {
                _mesh.vertices = verticeVec[motionCount - 1];
                _mesh.uv = uvVec[motionCount - 1];
            }
            else
            {
                _mesh.vertices = verticeVec[0];
                _mesh.uv = uvVec[0];
            }
        }

        // Negative waitFrame or sustainFrame count as 0.
        if (waitFrame > 0)
        {
            _waitCount = waitFrame;
        } else
        {
            _waitCount = 0;
        }

		if (sustainFrame > 0)
		{
			_sustainCount = sustainFrame;
		}else
		{
			_sustainCount = 0;
		}
		// Starts at 1 because the starting frame is already on the mesh.
		_motionCount = 1;
        _timer = 0;
        _isEnd = false;
        
    }

    /// <summary>
    /// Restarts the animation without toggling the object.
    /// </summary>
    public void Reset()
    {
        OnEnable();
    }

    void FixedUpdate()
    {
        // Once ended, FixedUpdate does nothing until OnEnable or Reset clears _isEnd.
        if (_isEnd) return;

        if (_waitCount > 0)
        {
            _waitCount--;
            return;
        }
        _timer++;
		// With intervalFrame 3, the timer reaches 3 on the third step, the next frame is shown,
		// and the timer goes back to 0.
		if (_timer >= intervalFrame)
        {
			if (_motionCount < motionCount)
            {
                if (isOpposite == true)
                {
                    // Reverse index: with motionCount 4, OnEnable shows frame 3 and this branch
                    // then shows 2, 1 and 0.
                    _mesh.vertices = verticeVec[motionCount - 1 - _motionCount];
                    _mesh.uv = uvVec[motionCount - 1 - _motionCount];
                    _mesh.RecalculateBounds();
                    _motionCount += 1;
                    _timer = 0;
                }
                else
                {
                    _mesh.vertices = verticeVec[_motionCount];
                    _mesh.uv = uvVec[_motionCount];
                    _mesh.RecalculateBounds();
                    _motionCount += 1;
                    _timer = 0;
                }
            }
            else
            {
				// The timer is not reset here, so after the last frame has lasted intervalFrame
				// steps, each further step spends one sustain count. With intervalFrame 3 and
				// sustainFrame 2, the end comes 5 steps after the last frame appeared.
				if (_sustainCount > 0)
				{
					_sustainCount--;
					return;
				} 

				// The object stays visible on its last frame and stops updating.
				if (isNoDestroy)
                {
                    _isEnd = true;
                    return;
                }
                
                _isEnd = true;

                // The parent is kept before a detach, so includeParent still pools or hides it.
                Transform par = this.tf.parent;
                if (isParentNullWhenEnd)
                {
                    tf.parent = null;
                }
                // Pooled under the stripped name: ParallelManager receives the parent's ObjBase
                // component, while ObjectPoolManager receives the GameObject itself.
                if (includeParent)
                {
                    if (isPushToObjectPool)
                    {
                        if (isBaseObj)
                        {
                            Singleton<ParallelManager>.Instance.Push(this.s_ParentName, par.GetComponent<ObjBase>());
                        }
                        else
                        {
                            ObjectPoolManager.Push(this.s_ParentName, par.gameObject);
                        }
                    }
                    else
                    {
                        par.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The same choices, applied to this object; here ParallelManager receives this
                    // component.
                    if (isPushToObjectPool)
                    {
                        if (isBaseObj)
                        {
                            Singleton<ParallelManager>.Instance.Push(this.s_MyName, this);
                        }
                        else
                        {
                            ObjectPoolManager.Push(this.s_MyName, this.gameObject);
                        }
                    }
                    else
                    {
                        this.gameObject.SetActive(false); ;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reruns Awake in full (base.Awake, name stripping and table rebuild) with the current scale
    /// and atlas.
    /// </summary>
    public override void Refresh()
    {
        Awake();
    }
}
