/*
 * Plays a frame-by-frame sprite animation on one quad by precomputing a vertex set and a UV set
 * per frame and swapping them into the mesh on a fixed-step timer. Awake sizes the frame arrays,
 * adding one empty frame when waitCycle is positive. FinalAwake fills them from atlas sprites
 * named spriteName plus an index, or by slicing a grid of equal cells. OnEnable rewinds to frame 0
 * and FixedUpdate advances it, either back and forth or wrapping after a pause. RemakeBufSprite
 * asks GameManager for another atlas, and the callback rewrites the frames in place.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class BuffSprite : SpriteBase
{
    const string s_PlayAnimation = "PlayAnimation";
	public bool			loop;
	public int			count; //動画の枚数
	public int			intervalFrame;	//動画の間隔（Fixed Update）
	public int			waitCycle;	//最後の絵が生成された後どれだけ待つ時間 0は待つ必要がない 20~60が最適
	public int			maxXCount; //最大横枚数

	private int			_motionCount; //枚数を計算するためのand配列の初期化

	private Vector2[][]	uvVector; //uv座標の4点を配列に格納したものの前にその配列の1動画のフレームを格納する配列
	private Vector3[][]	verticeVector; //Pベルクレックス独自の左下を(0,0)のようにしたVertex座標と４点配列の前に１動画を示す配列

	private int			temp; //一時的な必ずプラスになる数。計算をややこしくしないため。

	private int			waitCycleCount;	//どれだけ待っているかの計算に使う
	private int			fixedCount;	//フレームを数えるのに使う
	private int			pointer;	//どのフレームか

	private bool		_isUp; //周期するためにどちらに動画が動いているか 伸びているならtrue

	/// <summary>
	/// Id from the last atlas callback; -1 means none is held, and it gates the GetBuffAtlas calls
	/// in ActiveFalse and OnDestroy.
	/// </summary>
	private int _preBufId = -1;

	public void ActiveFalse()
	{
		// Sends -1 as the new id along with the held id and a callback that does nothing;
		// resetting the id afterward makes repeated calls do nothing.
		if(_preBufId >= 0 && GameManager.Instance != null) {
			GameManager.Instance.GetBuffAtlas(-1, _preBufId, (int temp, UIAtlas obj)=>{return ;});
			_preBufId = -1;
            ClearResources();
		}
	}

	void OnDestroy()
	{
		if(_preBufId >= 0 && GameManager.Instance != null) {
			GameManager.Instance.GetBuffAtlas(-1, _preBufId, (int temp, UIAtlas obj)=>{return ;});
			_preBufId = -1;
		}

        base.OnDestroy();
	}

	// Use this for initialization
	void Awake()
	{
		_preBufId = -1;

		// uvVector has one entry per frame; verticeVector gets one more when waitCycle is
		// positive, and that extra slot becomes the empty frame shown during the wait.
		// _motionCount is the number of steps FixedUpdate walks through.
		uvVector = new Vector2[count][]; //絵ベースを初期化
		if(waitCycle > 0) {
			verticeVector = new Vector3[count + 1][]; //vertex配列ベースに初期化。
			_motionCount = count + 1;
		} else {
			verticeVector = new Vector3[count][]; //vertex配列ベースに初期化。
			_motionCount = count;
		}

		if(BaseInitialize(FinalAwake) == true) {
			FinalAwake();
		} else {
			//IsProcessing無しを考慮して空のアトラスを保持しておく
			for(int i = 0; i < _motionCount; i++) {
				if(verticeVector[i] == null) {
					verticeVector[i] = new Vector3[] {
						Vector3.zero,
						Vector3.zero,
						Vector3.zero,
						Vector3.zero
					};
				}
				if(i < count && uvVector[i] == null) {
					uvVector[i] = new Vector2[] {
						Vector2.zero,
						Vector2.zero,
						Vector2.zero,
						Vector2.zero
					};
				}
			}
		}
	}

	void FinalAwake()
	{
		//変数を用意する
		Vector3 spriteTopLeft2 = new Vector3();
		Vector3 spriteSize2 = new Vector3();
		UISpriteData spriteData;
		int i;

		//spriteが使用できるかを判定する
		if(atlas) {
			// Frames are looked up as spriteName followed by 0, 1, 2 and so on; the first missing
			// name ends the loop and leaves the remaining slots untouched.
			for(i = 0; i < count; i++) { //全ての画像の数
				//現在の0から始まるspriteの名称と拡張子がついている文字列を結合してspriteにキャストする
				spriteData = atlas.GetSprite(spriteName + i);
				if(spriteData == null) {
					break;
				}

				spriteTopLeft2.x = spriteData.x;
				spriteTopLeft2.y = spriteData.y;
				spriteSize2.x = spriteData.width;
				spriteSize2.y = spriteData.height;

                //UV座標を格納
                uvVector[i] = new Vector2[] {
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y))
                };
				float paddingWidth = spriteData.paddingLeft - spriteData.paddingRight;
				float paddingHeigth = spriteData.paddingBottom - spriteData.paddingTop;
                
				//isMiddleCenterがTrueの場合Spriteの中心から絵が張られる
				if(spriteOrientation == SpriteOrientation.MiddleCenter) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit
					};
				} else if(spriteOrientation == SpriteOrientation.MiddleRight) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * scale.x + paddingWidth * scale.x, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(-spriteSize2.x * scale.x + paddingWidth * scale.x, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(0.0f + paddingWidth * scale.x, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(0.0f + paddingWidth * scale.x, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y) * _pixelPerWorldUnit
					};
				} else if (spriteOrientation == SpriteOrientation.BottomCenter) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * 0.5f * scale.x + paddingWidth * scale.x, paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(-spriteSize2.x * 0.5f * scale.x + paddingWidth * scale.x, spriteSize2.y * scale.y + paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * 0.5f * scale.x + paddingWidth * scale.x, paddingHeigth * scale.y) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * 0.5f * scale.x + paddingWidth * scale.x, spriteSize2.y * scale.y + paddingHeigth * scale.y) * _pixelPerWorldUnit
					};
				} else {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
						new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit
					};
				}
			}
		} else { //spriteが使用できない場合は初期化だけして処理は終わり
			// Without an atlas, frames are cut from a grid of equal cells that starts at
			// spriteTopLeft, each spriteSize pixels, with maxXCount cells per row.
			uvVector = new Vector2[count][]; //絵ベースを初期化
			if(waitCycle > 0) {
				verticeVector = new Vector3[count + 1][]; //vertex配列ベースに初期化。
			} else {
				verticeVector = new Vector3[count][]; //vertex配列ベースに初期化。
			}
            
            // 計算にかかる
			for(i = 0; i < count; i++) {
				// A maxXCount of 0 returns from FinalAwake here, before the division below and
				// before the mesh is assigned.
				if(maxXCount == 0) {
					return;
				}
                spriteTopLeft2.x = spriteTopLeft.x + (spriteSize.x) * (i % maxXCount); 
				// Row index is i / maxXCount; e.g. with maxXCount 4, frame 5 lies in row 1. The x
				// offset wraps to the first column every maxXCount frames.
				spriteTopLeft2.y = spriteTopLeft.y + (spriteSize.y) * (i / maxXCount);
				spriteSize2.x = spriteSize.x;
				spriteSize2.y = spriteSize.y;
                
                //UV座標を格納
                uvVector[i] = new Vector2[] {
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y)),
                    new Vector2((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y))
                };
                
				//isMiddleCenterがTrueの場合Spriteの中心から絵が張られる
				if(spriteOrientation == SpriteOrientation.MiddleCenter) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(-spriteSize2.x * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(spriteSize2.x * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(spriteSize2.x * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit
					};
				} else if(spriteOrientation == SpriteOrientation.MiddleRight) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * scale.x, -spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(-spriteSize2.x * scale.x, spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(0.0f, -spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit ,
						new Vector3(0.0f, spriteSize2.y * scale.y * 0.5f) * _pixelPerWorldUnit
					};
				} else if(spriteOrientation == SpriteOrientation.BottomCenter) {
					verticeVector[i] = new Vector3[] {
						new Vector3(-spriteSize2.x * 0.5f * scale.x, 0.0f) * _pixelPerWorldUnit ,
						new Vector3(-spriteSize2.x * 0.5f * scale.x, spriteSize2.y * scale.y) * _pixelPerWorldUnit ,
						new Vector3(spriteSize2.x * 0.5f * scale.x, 0.0f) * _pixelPerWorldUnit ,
						new Vector3(spriteSize2.x * 0.5f * scale.x, spriteSize2.y * scale.y) * _pixelPerWorldUnit
					};
				}
			}
		}
		// The extra frame collapses all four vertices to the origin, so nothing is drawn while the
		// wait runs down.
		if(waitCycle > 0) {
			verticeVector[count] = new Vector3[] {
				new Vector3(0.0f, 0.0f),
				new Vector3(0.0f,0.0f),
				new Vector3(0.0f, 0.0f),
				new Vector3(0.0f, 0.0f)
			};
		}

        
		//mfに初期の設定を数値を格納
		_mesh.vertices = verticeVector[0];
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3, 2 };
		_mesh.uv = uvVector[0];
        
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
        
	}

	/// <summary>
	/// Runs on every enable, so playback always restarts from frame 0 moving forward.
	/// </summary>
	void OnEnable()
	{
		waitCycleCount = 0;
		fixedCount = 0;
		pointer = 0;
		_mesh.vertices = verticeVector[0];
		_mesh.uv = uvVector[0];
		_isUp = true; //動画を上昇させます
	}

	//updateだと長すぎるのでFixedUpdateで動かす
	void FixedUpdate()
	{
		// With intervalFrame 3 the frame changes on every third fixed step; 0 or 1 changes it on
		// every step.
		fixedCount++; //フレームを計測

		//フレームを行う必要フレームまで来ていなかったらUpdateを終了する
		if(fixedCount < intervalFrame) {
			return;
		}
		fixedCount = 0; //カウントを0に戻す

		//waitCycleがひつようなら数値に比例する時間お待たせする
		if(waitCycleCount > 0) {
			waitCycleCount -= 1; //waitCycleに１を減らしウェイトがなくなった時に絵を変更させる
			return;
		}

		//ループするかによる変換
		if(loop == true) {
			//動画が下がっている場合
			if(!_isUp) {
				pointer -= 1;
				if(pointer < 0) { //ポインターが0以下の場合
					pointer += 2;
					_isUp = true; //湧き上がりに変換する
				}
				_mesh.vertices = verticeVector[pointer];
				_mesh.uv = uvVector[pointer];
				_mesh.RecalculateBounds();
				//動画が上がっている場合
			} else {
				pointer += 1;
				if(pointer >= _motionCount) {
					pointer -= 2;
					_isUp = false;
				}
				_mesh.vertices = verticeVector[pointer];
				// With waitCycle positive the vertex array is one entry longer than the UV array,
				// so the empty frame borrows the last real frame's UVs.
				_mesh.uv = uvVector[Mathf.Min(pointer, uvVector.Length - 1)];
				_mesh.RecalculateBounds();
			}
		} else { //ループしない場合
			// Without looping, count 3 and waitCycle 2 give frames 1 and 2, then the empty frame
			// at 3. At 4 the empty frame stays and the wait is set. After two idle intervals, 5
			// resets to frame 0.
			pointer += 1;
			if(pointer >= _motionCount) {
				if(waitCycle > 0) {
					if(pointer != _motionCount) {
						pointer = 0;
						_mesh.vertices = verticeVector[pointer];
						_mesh.uv = uvVector[pointer];
						_mesh.RecalculateBounds();
					} else {
						// With waitCycle > 0, pointer equals _motionCount here; the indices are
						// held within verticeVector and uvVector.
						waitCycleCount = waitCycle;
						_mesh.vertices = verticeVector[Mathf.Min(pointer, verticeVector.Length - 1)];
						_mesh.uv = uvVector[Mathf.Min(pointer - 1, uvVector.Length - 1)];
						_mesh.RecalculateBounds();
					}
				} else {
					// With no wait, the sequence simply wraps to frame 0.
					pointer = 0;
					_mesh.vertices = verticeVector[pointer];
					_mesh.uv = uvVector[pointer];
					_mesh.RecalculateBounds();
				}
			} else {
				_mesh.vertices = verticeVector[pointer];
				_mesh.uv = uvVector[Mathf.Min(pointer, uvVector.Length - 1)];
				_mesh.RecalculateBounds();
			}
		}
	}

	public void RemakeBufSprite(int bufId, Vector2 newScale)
	{
		// Skips the request when neither the id nor the scale has changed.
		if(bufId == _preBufId && newScale == scale) {
			return;
		}
		scale = newScale;
		// The held id goes along with the new one, and GetAtlas_SetMeshs receives the resulting
		// atlas.
		GameManager.Instance.GetBuffAtlas(bufId, _preBufId, GetAtlas_SetMeshs);
	}

	void GetAtlas_SetMeshs(int bufId, UIAtlas getAtlas)
	{
		// On an atlas change the renderer takes the new material, and the texture size used to
		// turn pixels into UVs is read again.
		if(getAtlas != atlas) {
            atlas = getAtlas;
            spriteMaterial = atlas.spriteMaterial;
            _renderer.sharedMaterial = spriteMaterial;
            _texWidth = _renderer.sharedMaterial.mainTexture.width;
            _texHeight = _renderer.sharedMaterial.mainTexture.height;
		}
		

		_preBufId = bufId;

		Vector3 spriteTopLeft2 = new Vector3();
		Vector3 spriteSize2 = new Vector3();
		int i = 0;
		//spriteが使用できるかを判定する
		spriteName = GameManager.Instance.s_CharParticleNames[bufId][0];
		UISpriteData spriteData;
		// Stops at the array length, at the first missing sprite, or after five frames. Frames are
		// written into the existing arrays, so every slot must already be allocated. Vertices are
		// always centred, whatever the orientation.
		while(i < uvVector.Length && (spriteData = atlas.GetSprite(GameManager.Instance.s_CharParticleNames[bufId][i])) != null) { //全ての画像の数
			//現在の0から始まるspriteの名称と拡張子がついている文字列を結合してspriteにキャストする
			spriteTopLeft2.x = spriteData.x;
			spriteTopLeft2.y = spriteData.y;
			spriteSize2.x = spriteData.width;
			spriteSize2.y = spriteData.height;

			//spriteが使用できるので実行用の配列に置く
			float paddingWidth = spriteData.paddingLeft - spriteData.paddingRight;
			float paddingHeigth = spriteData.paddingBottom - spriteData.paddingTop;
			verticeVector[i][0] = new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit;
			verticeVector[i][1] = new Vector3(-spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit;
			verticeVector[i][2] = new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit;
			verticeVector[i][3] = new Vector3(spriteSize2.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize2.y * scale.y * 0.5f + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit;

			// Set changes the array element in place, because indexing a struct array yields the
			// element itself, not a copy.
			uvVector[i][0].Set((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y));
			uvVector[i][1].Set((1 / _texWidth) * (spriteTopLeft2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y));
			uvVector[i][2].Set((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y + spriteSize2.y));
			uvVector[i][3].Set((1 / _texWidth) * (spriteTopLeft2.x + spriteSize2.x), 1 - (1 / _texHeight) * (spriteTopLeft2.y));
			i++;
			if(i >= 5) {
				break;
			}
		}
		// FixedUpdate now cycles only the frames filled here; three found names give _motionCount
		// 3. The mesh keeps its old data until FixedUpdate next assigns a frame.
		_motionCount = i;
	}

	public override void Refresh() {
		Awake();
	}
}
