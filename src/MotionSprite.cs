/*
 * Plays a flipbook animation on one quad by swapping whole vertex and UV arrays for each frame.
 * FinalAwake precomputes a vertex set and a UV set per frame, either from numbered atlas sprites
 * or from a grid of equal cells in the texture. When waitCycle is set it also adds an empty quad.
 * OnEnable rewinds to frame 0, and FixedUpdate advances one frame every intervalFrame physics
 * steps. In loop mode it ping-pongs; otherwise it plays through, pauses on the empty quad and
 * restarts. Refresh runs Awake again to rebuild the frames.
 */
using UnityEngine;

public sealed class MotionSprite : SpriteBase {

	private const string s_PlayAnimation = "PlayAnimation";

	//조작 관련
	public bool loop = false;	// 루프설정( 1~끝까지 루프 )
	/// <summary>
	/// Number of frames. It is also the length of uvVector, which FixedUpdate treats as the end of
	/// playback.
	/// </summary>
	public int count = 0;
	/// <summary>
	/// Measured in physics steps. Because the test is &gt;=, the values 0 and 1 both advance every
	/// step.
	/// </summary>
	public int intervalFrame = 0;	// 그림간 간격
	/// <summary>
	/// Measured in intervals of intervalFrame steps, not in single steps.
	/// </summary>
	public int waitCycle = 0;	// 애니메이션 끝난 후 다시 실행할 때 걸리는 시간
	/// <summary>
	/// Cells per row of the texture grid used when there is no atlas. With 0, FinalAwake builds no
	/// frames.
	/// </summary>
	public int maxXCount = 0;
	private int _motionCount = -1;

	Vector2[][] uvVector;	// 여러개의 UV벡터 저장
	/// <summary>
	/// When waitCycle is positive, this holds one more slot than uvVector.
	/// </summary>
	Vector3[][] verticeVector;	// 여러개의 정점벡터 저장

	/// <summary>
	/// Intervals still to skip before playback continues from the empty quad.
	/// </summary>
	int waitCycleCount = 0;

	// 카운트 해서 넘버 바꿔줌
	int fixedCount = 0;
	/// <summary>
	/// Index of the frame currently on the mesh.
	/// </summary>
	int pointer = 0;

	/// <summary>
	/// Direction in loop mode; true moves toward higher frames.
	/// </summary>
	bool _isUp = false;

	void Awake() {

		// If BaseInitialize returns true, the frames are built now. FinalAwake is also handed to
		// it as a callback.
		if ( this.BaseInitialize( this.FinalAwake ) ) {
			this.FinalAwake();
		}
		else {
			// Otherwise two empty placeholder frames are made, so OnEnable and FixedUpdate can
			// index the arrays before real frames exist.
			_motionCount = 2;

			// 초기화
			if ( this.verticeVector == null ) {
				uvVector = new Vector2[ 2 ][];
				verticeVector = new Vector3[ 2 ][];
			}

			for ( int z = 0; z < 2; z++ ) {

				// Slots that are already filled are kept rather than overwritten.
				if ( this.verticeVector[ z ] == null )
					this.verticeVector[ z ] = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
				if ( this.uvVector[ z ] == null )
					this.uvVector[ z ] = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
			}
		}
	}

	private void FinalAwake() {
		if ( atlas ) {
			uvVector = new Vector2[ count ][];
			if ( waitCycle > 0 ) {
				// The extra vertex slot holds the empty quad shown during the pause.
				verticeVector = new Vector3[ count + 1 ][];
				_motionCount = count + 1;
			}
			else {
				verticeVector = new Vector3[ count ][];
				_motionCount = count;
			}

			Vector3 pointLeftTop	= new Vector3();
			Vector3 pointSize		= new Vector3();

			for ( int i = 0; i < count; i++ ) {
				// Frames are looked up by spriteName plus index: "run" gives "run0", "run1" and so
				// on. The first missing sprite ends FinalAwake before the mesh is assigned.
				UISpriteData spriteData = atlas.GetSprite( spriteName + i );

				if ( spriteData == null ) {
					return;
				}

				pointLeftTop.x	= spriteData.x;
				pointLeftTop.y	= spriteData.y;
				pointSize.x		= spriteData.width;
				pointSize.y		= spriteData.height;

				// 0123순으로 , 이새이프와 똑같음
				uvVector[ i ] = new Vector2[] {	// 여기 순서는 맞추셈
					new Vector2( 1.0f / _texWidth * pointLeftTop.x,					1.0f - 1.0f / _texHeight * ( pointLeftTop.y + pointSize.y ) ),
					new Vector2( 1.0f / _texWidth * pointLeftTop.x,					1.0f - 1.0f / _texHeight * ( pointLeftTop.y ) ),
					new Vector2( 1.0f / _texWidth * ( pointLeftTop.x + pointSize.x ),	1.0f - 1.0f / _texHeight * ( pointLeftTop.y + pointSize.y ) ),
					new Vector2( 1.0f / _texWidth * ( pointLeftTop.x + pointSize.x ),	1.0f - 1.0f / _texHeight * ( pointLeftTop.y ) )
				};

				// The padding difference shifts each trimmed frame back to its place in the
				// untrimmed image. The centered layout shifts by half of it.
				float xOffset = spriteData.paddingLeft - spriteData.paddingRight;
				float YOffset = spriteData.paddingBottom - spriteData.paddingTop;

				// Only these three orientations fill verticeVector[i].
				if ( spriteOrientation == SpriteOrientation.MiddleCenter ) {
					verticeVector[ i ] = new Vector3[] {
						new Vector3( ( -pointSize.x * scale.x / 2.0f ) + ( xOffset * scale.x / 2.0f ), ( -pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y / 2.0f ) ) * _pixelPerWorldUnit,
						new Vector3( ( -pointSize.x * scale.x / 2.0f ) + ( xOffset * scale.x / 2.0f ), ( pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y / 2.0f ) ) * _pixelPerWorldUnit,
						new Vector3( ( pointSize.x * scale.x / 2.0f ) + ( xOffset * scale.x / 2.0f ), ( -pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y / 2.0f ) ) * _pixelPerWorldUnit,
						new Vector3( ( pointSize.x * scale.x / 2.0f ) + ( xOffset * scale.x / 2.0f ), ( pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y / 2.0f ) ) * _pixelPerWorldUnit,
					};
				}
				else if ( spriteOrientation == SpriteOrientation.MiddleRight ) {
					verticeVector[ i ] = new Vector3[] {
						new Vector3( ( -pointSize.x * scale.x ) + ( xOffset * scale.x ), ( -pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( -pointSize.x * scale.x ) + ( xOffset * scale.x ), ( pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( 0.0f ) + ( xOffset * scale.x ), ( -pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( 0.0f ) + ( xOffset * scale.x ), ( pointSize.y * scale.y / 2.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit
					};
				}
				else if ( spriteOrientation == SpriteOrientation.BottomCenter ) {
					verticeVector[ i ] = new Vector3[] {
						new Vector3( ( -pointSize.x / 2.0f * scale.x ) + ( xOffset * scale.x ), ( 0.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( -pointSize.x / 2.0f * scale.x ) + ( xOffset * scale.x ), ( pointSize.y * scale.y ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( pointSize.x / 2.0f * scale.x ) + ( xOffset * scale.x ), ( 0.0f ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit,
						new Vector3( ( pointSize.x / 2.0f * scale.x ) + ( xOffset * scale.x ), ( pointSize.y * scale.y ) + ( YOffset * scale.y ) ) * _pixelPerWorldUnit
					};
				}
			}
		}
		else {
			uvVector = new Vector2[ count ][];
			if ( waitCycle > 0 ) {
				verticeVector = new Vector3[count + 1][];
				_motionCount = count + 1;
			}
			else {
				verticeVector = new Vector3[count][];
				_motionCount = count;
			}

			Vector3 pointLeftTop	= new Vector3();
			Vector3 pointSize		= new Vector3();

			for ( int i = 0; i < count; i++ ) {
				// Returning here avoids the integer modulo and division below, which throw when
				// the divisor is 0.
				if ( this.maxXCount == 0 ) {
					return;
				}

				// Frame i sits at column i % maxXCount and row i / maxXCount. Example: maxXCount 4
				// and i = 6 give column 2, row 1.
				pointLeftTop.x	= this.spriteTopLeft.x + ( this.spriteSize.x * ( i % this.maxXCount ) );
				pointLeftTop.y	= this.spriteTopLeft.y + ( this.spriteSize.y * ( i / this.maxXCount ) );
				pointSize.x		= this.spriteSize.x;
				pointSize.y		= this.spriteSize.y;

				// 0123순으로 , 이새이프와 똑같음
				uvVector[ i ] = new Vector2[] {	// 여기 순서는 맞추셈
					new Vector2( 1.0f / this._texWidth * pointLeftTop.x,					1.0f - 1.0f / this._texHeight * ( pointLeftTop.y + pointSize.y ) ),
					new Vector2( 1.0f / this._texWidth * pointLeftTop.x,					1.0f - 1.0f / this._texHeight * ( pointLeftTop.y ) ),
					new Vector2( 1.0f / this._texWidth * ( pointLeftTop.x + pointSize.x ),	1.0f - 1.0f / this._texHeight * ( pointLeftTop.y + pointSize.y ) ),
					new Vector2( 1.0f / this._texWidth * ( pointLeftTop.x + pointSize.x ),	1.0f - 1.0f / this._texHeight * ( pointLeftTop.y ) )
				};

				// No padding applies here, so all grid frames share one quad shape.
				if ( this.spriteOrientation == SpriteOrientation.MiddleCenter ) {

					verticeVector[i] = new Vector3[] {
						new Vector3( ( -pointSize.x * this.scale.x ) / 2.0f, ( -pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( -pointSize.x * this.scale.x ) / 2.0f, ( pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( pointSize.x * this.scale.x ) / 2.0f, ( -pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( pointSize.x * this.scale.x ) / 2.0f, ( pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
					};
				}
				else if ( this.spriteOrientation == SpriteOrientation.MiddleRight ) {
					verticeVector[ i ] = new Vector3[] {
						new Vector3( ( -pointSize.x * this.scale.x ), ( -pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( -pointSize.x * this.scale.x ), ( pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( 0.0f ), ( -pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit,
						new Vector3( ( 0.0f ), ( pointSize.y * this.scale.y ) / 2.0f ) * this._pixelPerWorldUnit
					};
				}
				else if ( this.spriteOrientation == SpriteOrientation.BottomCenter ) {
					verticeVector[ i ] = new Vector3[] {
						new Vector3( ( -pointSize.x / 2.0f * this.scale.x ), ( 0.0f ) ) * this._pixelPerWorldUnit,
						new Vector3( ( -pointSize.x / 2.0f * this.scale.x ), ( pointSize.y * this.scale.y ) ) * this._pixelPerWorldUnit,
						new Vector3( ( pointSize.x / 2.0f * this.scale.x ), ( 0.0f ) ) * this._pixelPerWorldUnit,
						new Vector3( ( pointSize.x / 2.0f * this.scale.x ), ( pointSize.y * this.scale.y ) ) * this._pixelPerWorldUnit
					};
				}
			}
		}

		if ( waitCycle > 0 ) {
			// All four corners collapse to the origin, so nothing is drawn during the pause.
			verticeVector[ count ] = new Vector3[] {
				new Vector3(0.0f, 0.0f),
				new Vector3(0.0f, 0.0f),
				new Vector3(0.0f, 0.0f),
				new Vector3(0.0f, 0.0f)
			};
		}

		this._mesh.vertices		= this.verticeVector[ 0 ];			// mesh의 버텍스 list 갱신
		this._mesh.triangles	= new int[] { 0, 1, 3, 0, 3, 2 };	// mesh의 정점순서 갱신
		this._mesh.uv			= this.uvVector[ 0 ];				// mesh의 텍스처 매핑 갱신
		this._mesh.Optimize();										// mesh 최적화
		this._mesh.RecalculateNormals();							// mesh normals 지침 갱신
		this._mesh.RecalculateBounds();								// mesh bounds 갱신

		this._mf.sharedMesh = this._mesh;							// meshfilter의 mesh를 위에서 생성한 mesh로 덮어씀
	}

	/// <summary>
	/// Awake has already filled the arrays, so any enable can restart from frame 0, moving up.
	/// </summary>
	void OnEnable() {
		this.waitCycleCount = 0;
		this.fixedCount = 0;
		this.pointer = 0;
		this._mesh.vertices = this.verticeVector[0];
		this._mesh.uv = this.uvVector[0];
		this._isUp = true;
	}

	void FixedUpdate() {
		// Frames advance with the fixed timestep, not with rendering.
		++this.fixedCount;

		if ( this.fixedCount >= this.intervalFrame ) {
			this.fixedCount = 0;
			// During a pause each interval only decrements the counter.
			if ( this.waitCycleCount > 0 ) {
				--this.waitCycleCount;
				return;
			}
			
			// Ping-pong: past the last frame the pointer steps back two, and below 0 it steps
			// forward two. With count 4 the order is 0,1,2,3,2,1,0,1. The empty wait frame is
			// never reached.
			if ( this.loop ) {
				
				if ( !_isUp ) {
					--this.pointer;
					if ( this.pointer < 0 ) {
						this.pointer += 2;
						this._isUp = true;
					}
					
					this._mesh.vertices = this.verticeVector[ this.pointer ];
					this._mesh.uv = this.uvVector[ this.pointer ];
					// Bounds are recalculated after every swap because frames can differ in size
					// and offset.
					this._mesh.RecalculateBounds();
				}
				else {
					++this.pointer;
					if ( this.pointer >= this.uvVector.Length ) {
						this.pointer -= 2;
						this._isUp = false;
					}

					this._mesh.vertices = this.verticeVector[ this.pointer ];
					this._mesh.uv = this.uvVector[ this.pointer ];
					this._mesh.RecalculateBounds();
				}
			}
			else {
				++this.pointer;
				if ( this.pointer >= this.uvVector.Length ) {
					// At pointer == count, the empty quad is shown with the last frame's UVs,
					// since uvVector has no slot there. The next advance reaches count + 1 and
					// wraps to 0. Example: count 3, waitCycle 2, intervalFrame 5 shows frames 0,
					// 1, 2, then the empty quad for three intervals (15 steps).
					if ( this.waitCycle > 0 ) {
						if ( this.pointer >= this.verticeVector.Length ) {
							this.pointer = 0;
							this._mesh.vertices = this.verticeVector[ this.pointer ];
							this._mesh.uv = this.uvVector[ this.pointer ];
							this._mesh.RecalculateBounds();
						}
						else {
							this.waitCycleCount = this.waitCycle;
							this._mesh.vertices = this.verticeVector[ this.pointer ];
							this._mesh.uv = this.uvVector[ this.pointer - 1];
							this._mesh.RecalculateBounds();
						}
					}
					else {
						// Without a wait slot, playback wraps straight back to frame 0.
						this.pointer = 0;
						this._mesh.vertices = this.verticeVector[ this.pointer ];
						this._mesh.uv = this.uvVector[ this.pointer ];
						this._mesh.RecalculateBounds();
					}
				}
				else {
					this._mesh.vertices = this.verticeVector[ this.pointer ];						// mesh의 버텍스 list 갱신
					this._mesh.uv = this.uvVector[ this.pointer ];									// mesh의 텍스처 매핑 갱신
					this._mesh.RecalculateBounds();													// mesh bounds 갱신
				}
			}
		}
	}

	public override void Refresh() {
		this.Awake();
	}
}
