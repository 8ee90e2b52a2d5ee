/*
 * Plays lobby sprite animations for a character or monster by switching precomputed quad frames on
 * a single mesh. Setting IsMonster allocates 27 frame slots. It then reapplies CharacName, which
 * reads a three-digit id from the name, copies that id's frame names from GameManager, and
 * requests the atlas. GetAtlas_SetMeshs, the atlas callback, fills the slots in order as idle,
 * run, attack and die segments and records where each segment starts. FixedUpdate advances a frame
 * pointer within the segment that _status selects. Run, Idle and Attack restart a segment, and the
 * GradeDown and GradeUp methods retune the attack frame interval against a frame budget.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyCharacSprite : SpriteBase
{
	#region 인스펙터 설정 변수
	/// <summary>
	/// These are half-extents in sprite pixels, measured from the untrimmed frame's center;
	/// MakeVertexAndUv crops anything beyond them.
	/// </summary>
	public Vector2 limitRect;
	public bool isMonster;
	public string characName;
	/// <summary>
	/// The number of FixedUpdate ticks each frame is held. Awake overwrites the inspector value
	/// with IDLE_SPEED, and Run, Idle and Attack set it again.
	/// </summary>
	public int intervalFrame;
	#endregion 인스펙터 설정 변수

	private const string s_Collect = "Collect";
	private List<Renderer> _meshRendererList;
	
	/// <summary>
	/// Three rows, for idle, move and attack frame names, with up to 9 names each, filled from
	/// GameManager by CharacName.
	/// </summary>
	[HideInInspector]
	public string[][] s_AnimationNames;
	
	private UISpriteData _selSprite;
	/// <summary>
	/// Frame slots shared by all segments; slot k holds the UVs and vertices for the k-th frame
	/// that GetAtlas_SetMeshs produced.
	/// </summary>
	private Vector2[][] _uvVector;
	private Vector3[][] _verticeVector;
	private Color[] _color;
	private int _maximumAnimationCounts;
	/// <summary>
	/// The segments are idle [_idleIdx, _runIdx), run [_runIdx, _attackIdx), attack [_attackIdx,
	/// _dieIdx) and die [_dieIdx, _spritesCount).
	/// </summary>
	private int _idleIdx = 0;
	private int _runIdx = 0;
	private int _attackIdx = 0;
	private int _dieIdx = 0;
	private int _spritesCount;
	/// <summary>
	/// 0 is idle, 1 is run and 2 is attack, matching IsIdle, IsRunning and IsAttacking; any other
	/// value plays forward and holds the last frame.
	/// </summary>
	int _status;
	
	bool _isAwaked;
	/// <summary>
	/// The id whose atlas was requested last, or -1. It is passed with each new request and on
	/// destroy.
	/// </summary>
	int _preCharacId;
	/*
	 물리 업데이트의 1/60fg 마다 각 캐릭터의 프레임 동작은 변경됩니다.
	 */
	private int IDLE_SPEED = 8;
	private int ATTACK_SPEED = 8;
	int _fixedCount;
	int _pointer;
	private Color[] _colors;
	private string _collectName;
	private GameObject _collectObj;

	/// <summary>
	/// This crops the trimmed sprite to limitRect around the untrimmed frame's center and offsets
	/// the quad so the pixels stay where they sat in that frame, which keeps frames aligned.
	/// Example: width 40, left padding 10, right padding 30 and limit x 20 give paddedSize 80 and a
	/// left reach of 40 - 10 = 30. That exceeds 20 by 10, so 10 pixels are cut from the left, the
	/// width becomes 30, and outlineWidth becomes -20 + 10 = -10, centering the quad 5 pixels left.
	/// </summary>
	private void MakeVertexAndUv(int idx)
	{
		// 스프라이트 폭이 변경되지 않고, 높이만 변경되는 애니메이션을 위한 코드
		if (idx == 0)
		{
			// Only frame 0 sets the stored sprite height; later frames leave it unchanged.
			spriteSize.y = _selSprite.height;
		}
		
		var paddedRect = new Vector3(_selSprite.x, _selSprite.y, 0);
		var paddedTextureArea = new Vector3(_selSprite.width, _selSprite.height, 0);
		
		var paddedSize = _selSprite.paddingLeft + _selSprite.paddingRight + _selSprite.width;
		var paddedPosition = ((paddedSize * 0.5f) - _selSprite.paddingLeft);
		
		float outlineWidth = _selSprite.paddingLeft - _selSprite.paddingRight;
		float outlineHeight = _selSprite.paddingBottom - _selSprite.paddingTop;
		
		if (paddedPosition > limitRect.x)
		{
			float weight = paddedPosition - limitRect.x;
			
			paddedRect.x += weight;
			paddedTextureArea.x -= weight;
			
			outlineWidth += weight;
		}
		
		paddedPosition = ((paddedSize * 0.5f) - _selSprite.paddingRight);
		
		if (paddedPosition > limitRect.x)
		{
			float weight = paddedPosition - limitRect.x;
			
			paddedTextureArea.x -= weight;
			
			outlineWidth -= weight;
		}
		
		var paddedOutlineSize = _selSprite.paddingTop + _selSprite.paddingBottom + _selSprite.height;
		var paddedOutlinePosition = (paddedOutlineSize * 0.5f) - _selSprite.paddingTop;
		
		if (paddedOutlinePosition > limitRect.y)
		{
			float weight = paddedOutlinePosition - limitRect.y;
			
			paddedRect.y += weight;
			paddedTextureArea.y -= weight;
			
			outlineHeight -= weight;
		}
		
		// The bottom side is tested against 0 rather than limitRect.y, so any pixels below the
		// untrimmed center are cut.
		paddedOutlinePosition = (paddedOutlineSize * 0.5f) - _selSprite.paddingBottom;
		
		if( paddedOutlinePosition > 0)
		{
			float weight = paddedOutlinePosition;
			
			paddedTextureArea.y -= weight;
			
			outlineHeight += weight;
		}
		
		
		
		_uvVector[idx][0] = new Vector2(1/_texWidth*(paddedRect.x), 1-1/_texHeight*(paddedRect.y+paddedTextureArea.y));
		_uvVector[idx][1] = new Vector2(1/_texWidth*(paddedRect.x), 1-1/_texHeight*(paddedRect.y));
		_uvVector[idx][2] = new Vector2(1/_texWidth*(paddedRect.x+paddedTextureArea.x), 1-1/_texHeight*(paddedRect.y+paddedTextureArea.y));
		_uvVector[idx][3] = new Vector2(1/_texWidth*(paddedRect.x+paddedTextureArea.x), 1-1/_texHeight*(paddedRect.y));
		
		// Each corner is half the cropped size around an offset of half the outline shift, scaled
		// and converted with _pixelPerWorldUnit, in the same corner order as the triangles.
		_verticeVector[idx][0] = new Vector3(-paddedTextureArea.x*scale.x*0.5f+outlineWidth*scale.x*0.5f,-paddedTextureArea.y*scale.y*0.5f+outlineHeight*scale.y*0.5f) *_pixelPerWorldUnit ;
		_verticeVector[idx][1] = new Vector3(-paddedTextureArea.x*scale.x*0.5f+outlineWidth*scale.x*0.5f,paddedTextureArea.y*scale.y*0.5f+outlineHeight*scale.y*0.5f) *_pixelPerWorldUnit;
		_verticeVector[idx][2] = new Vector3(paddedTextureArea.x*scale.x*0.5f+outlineWidth*scale.x*0.5f,-paddedTextureArea.y*scale.y*0.5f+outlineHeight*scale.y*0.5f) *_pixelPerWorldUnit;
		_verticeVector[idx][3] = new Vector3(paddedTextureArea.x*scale.x*0.5f+outlineWidth*scale.x*0.5f,paddedTextureArea.y*scale.y*0.5f+outlineHeight*scale.y*0.5f) *_pixelPerWorldUnit;
	}
	
	// Use this for initialization
	void Awake ()
	{

	
 
		// CharacName can call Awake before Unity does, so this flag makes the second call a no-op.
		if( _isAwaked )
			return;
		this._preCharacId = -1;
		_isAwaked = true;
		
		BaseInitialize(null);

 

		_color = new Color[4];
		for(int i = 0; i<4; i++)
			_color[i] = Color.white;
		
		intervalFrame = IDLE_SPEED;
		_meshRendererList = new List<Renderer>();


	}
	
	// Use this for initialization
	void Start ()
	{
		// 몬스터 여부
		IsMonster = isMonster;

	}

	void OnDestroy() {
		base.OnDestroy();

		if( _preCharacId >= 0 && GameManager.Instance != null )
		{
			// 이전에 캐릭터 아이디를 저장하여 카운트를 감소시킨다.
			if (isMonster)
				GameManager.Instance.GetMonAtlas(-1, this._preCharacId, delegate(UIAtlas getAtlas) { });
			else
				GameManager.Instance.GetCharacAtlas(-1, this._preCharacId, delegate(UIAtlas getAtlas) { });
			
			this._preCharacId = -1;
		}
	}
	void OnEnable()
	{
		// Monsters restart in the run state each time they are enabled.
		if( isMonster )
			_status = 1;
	}
	
	#region 스프라이트 초기화 관련(몬스터 여부, 캐릭터 ID등)

	/// <summary>
	/// The setter rebuilds every frame slot and resets the mesh, so it must run after Awake,
	/// because _mesh and _mf are used here. 9 × 3 = 27 slots cover the largest layout
	/// GetAtlas_SetMeshs can fill: 26 for monsters and 22 for characters.
	/// </summary>
	public bool IsMonster
	{ 
		get { return isMonster; }
		set {
			isMonster = value;
			
			_maximumAnimationCounts = 9;
			
			s_AnimationNames = new string[3][];
			s_AnimationNames[0] = new string[_maximumAnimationCounts];
			s_AnimationNames[1] = new string[_maximumAnimationCounts];
			s_AnimationNames[2] = new string[_maximumAnimationCounts];
			
			_uvVector = new Vector2[_maximumAnimationCounts * 3][];
			_verticeVector = new Vector3[_maximumAnimationCounts * 3][];
			
			for(int i = 0; i < (_maximumAnimationCounts * 3); i++)
			{
				_uvVector[i] = new Vector2[]{
					Vector2.zero,
					Vector2.zero,
					Vector2.zero,
					Vector2.zero
				};
				_verticeVector[i] = new Vector3[]{
					Vector3.zero,
					Vector3.zero,
					Vector3.zero,
					Vector3.zero
				};
			}
			
			_mesh.vertices = _verticeVector[0];
			_mesh.triangles = new int[] { 0,1,3,0,3,2 };
			_mesh.uv = _uvVector[0];
			
			_mf.sharedMesh = _mesh;
			
			// Refresh 문제때문에 현재 문제를 해결하기 위한 조치
			CharacName = characName;
		}
	}

	public string CharacName
	{
		get {return characName; }
		set 
		{
			// The id digits are read from characters 1 to 3. Example: "M105" gives 1 × 100 + 0 ×
			// 10 + 5 = 105.
			if( !_isAwaked ) Awake();

			// Checks the new value; the id below reads characters 1 to 3 of
			// value, so the value must be at least four characters long.
			if( value.Length < 4 )
				return;


			// If the arrays do not exist yet, the name is stored and IsMonster is set. Its setter
			// calls back into this setter, which then takes the normal path.
			if( s_AnimationNames == null ) {
				// 몬스터/캐릭터 초기화 이전 수행한 경우에 대한 예외 처리
				characName = value;
				IsMonster = isMonster;
				return;
			}

			// 인덱스를 찾는다.
			int characID = (value[1]-'0') * 100 + (value[2]-'0') * 10 + (value[3]-'0');
			

			for(int k=0; k<3; k++) 
			{
				for(int i=0; i<_maximumAnimationCounts;i++) 
				{
					s_AnimationNames[k][i] = GameManager.Instance.s_CharAniNames[k][characID][i];
				} // loop end
			} // loop end
			
			
			
			

			characName = value;			

			// 아틀라스를 적용한다.
			if( isMonster )
				GameManager.Instance.GetMonAtlas(characID, this._preCharacId, GetAtlas_SetMeshs);
			else
				GameManager.Instance.GetCharacAtlas(characID, this._preCharacId, GetAtlas_SetMeshs);

			// The request receives the previous id as well, and this id becomes the one OnDestroy
			// passes with -1.
			this._preCharacId = characID;
		}
	}

	/// <summary>
	/// Monster layout: the run segment is idle frame 0 followed by move frames 1 to 8, the attack
	/// segment is attack frames 0 to 8, and the die segment is idle frames 1 to 8. The idle segment
	/// is empty, so Idle holds frame 0. Character layout: up to four idle frames, then run, then
	/// attack, with an empty die segment.
	/// </summary>
	private void GetAtlas_SetMeshs( UIAtlas getAtlas )
	{
		atlas = getAtlas; 
		
		_renderer.sharedMaterial = atlas.spriteMaterial; // 대기 상태이다.
		
		if( _renderer.sharedMaterial && _renderer.sharedMaterial.mainTexture )
		{
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;
		}
		
		
		int i = 0;
		int j = 0;
		
		
		_idleIdx = i;

		if( isMonster ) {

			i = 0;
			_runIdx = j;
			if ((_selSprite = atlas.GetSprite(s_AnimationNames[0][i])) != null )
			{ // 대기 상태이다.
				MakeVertexAndUv(j++);
				i++;
			}
			while ((_selSprite = atlas.GetSprite(s_AnimationNames[1][i])) != null )
			{ 
				//주체이동.
				
				if( _selSprite.width < 10)
					_selSprite = atlas.GetSprite(s_AnimationNames[1][i-2]);
				
				MakeVertexAndUv(j++);
				
				i++;
				if (i >= 9) {
					break;
				}
			}
			
			i = 0;
			_attackIdx = j;
			while ((_selSprite = atlas.GetSprite(s_AnimationNames[2][i])) != null )
			{ //서브.
				MakeVertexAndUv(j++);
				i++;

				if (i >= 9) {
					break;
				}
			}
			
			// 죽도록 맞은 애는 0번 프레임을 1번 프레임으로 표시한다.
			i = 1;
			_dieIdx = j;
			while ((_selSprite = atlas.GetSprite(s_AnimationNames[0][i])) != null )
			{
				MakeVertexAndUv(j++);
				i++;
				if (i >= 9) {
					break;
				}
			}

		} else {
			
			// i advances only when a name is found, so a missing name makes the remaining passes
			// retry it and add nothing.
			for(int jk=0; jk<4; jk++) {
				// 대기 상태이다.
				if ((_selSprite = atlas.GetSprite(s_AnimationNames[0][i])) != null )
				{
					if( i == 3 && atlas.GetSprite(s_AnimationNames[0][i]).width < 10)
						_selSprite = atlas.GetSprite(s_AnimationNames[0][1]);
					
					MakeVertexAndUv(j++);
					i++;
				}
			}

			// With exactly three idle frames, frame 1 is appended as the fourth, giving 0, 1, 2,
			// 1.
			if (i == 3) {
				_selSprite = atlas.GetSprite(s_AnimationNames[0][1]);
				MakeVertexAndUv(j++);
			}

			i = 0;
			_runIdx = j;
			if ((_selSprite = atlas.GetSprite(s_AnimationNames[0][i])) != null )
			{ // 대기 상태이다.
				MakeVertexAndUv(j++);
				i++;
			}
			while ((_selSprite = atlas.GetSprite(s_AnimationNames[1][i])) != null )
			{ //주체이동.

				if( i == 3 && _selSprite.width < 10)
					break;
					
				MakeVertexAndUv(j++);
				
				i++;
				if (i >= 9) {
					break;
				}
			}
			
			// 첫 프레임이 대기 상태인 주체의 경우 0 ~ 3번째 프레임을 표시한다. 
			// 이 경우 나머지 3개 프레임에 대해서 임시로 Mesh와 Uv를 계산하여 맞춰준다.
			if( i == 1 )
			{
				for( int iFrameIdx = 1; iFrameIdx < _runIdx; iFrameIdx++ )
				{
					if( iFrameIdx != 3 )
					{
						for( int iVecIdx = 0; iVecIdx < 4; iVecIdx++ )
						{
							_uvVector[_runIdx+iFrameIdx][iVecIdx] = _uvVector[iFrameIdx][iVecIdx];
							_verticeVector[_runIdx+iFrameIdx][iVecIdx] = _verticeVector[iFrameIdx][iVecIdx];
						}
					}
					else
					{
						for( int iVecIdx = 0; iVecIdx < 4; iVecIdx++ )
						{
							_uvVector[_runIdx+iFrameIdx][iVecIdx] = _uvVector[1][iVecIdx];
							_verticeVector[_runIdx+iFrameIdx][iVecIdx] = _verticeVector[1][iVecIdx];
						}
					}
					
					j++;
				}
			}
			else if (i == 2) {
				// 두번째 애니메이션이 짤린 경우 첫 번째 애니메이션의 두 번째 모양으로 수정한다.
				if ((_selSprite = atlas.GetSprite(s_AnimationNames[1][1])) != null )
					MakeVertexAndUv(j++);
			}
			
			
			
			
			i = 0;
			_attackIdx = j;
			while ((_selSprite = atlas.GetSprite(s_AnimationNames[2][i])) != null )
			{ //서브.
				MakeVertexAndUv(j++);
				
				i++;
				if (i >= 9) {
					break;
				}
			}
			
			// 죽도록 맞은 애는 공격 프레임과 같은 프레임을 표시한다.
			_dieIdx = j;
		}
		
		
		_spritesCount = j;
		
		
		_mesh.vertices = _verticeVector[0];
		_mesh.uv = _uvVector[0];
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
	}
	#endregion

	#region 스프라이트 애니메이션 제어
	/// <summary>
	/// A frame is shown every intervalFrame ticks. Hitting the end of a segment wraps to its start,
	/// except after attack, which switches to run for monsters or idle for characters. There the
	/// pointer is set to the last frame of that segment, which shows once before the wrap.
	/// </summary>
	void FixedUpdate()
	{
		_fixedCount++;
		if (_fixedCount >= intervalFrame)
		{
			_fixedCount = 0;
			// 서브는 서브가 끝난다음 대기로 넘어가야 한다.
			switch(_status)
			{
			case 0:
				if (_pointer >= _runIdx)
					_pointer = _idleIdx;
				break;
			case 1:
				if (_pointer >= _attackIdx)
					_pointer = _runIdx;
				break;
			case 2:
				if (_pointer >= _dieIdx)
				{
					if (isMonster) 
					{
						_status = 1;
						_pointer = _attackIdx-1;
						intervalFrame = IDLE_SPEED;
					}
					else
					{
						_status = 0;
						_pointer = _runIdx-1;
						intervalFrame = IDLE_SPEED;
					}
				}

				break;
			default:
				if( _pointer >= _spritesCount )
					_pointer = _spritesCount-1;
				break;
			}

			_mesh.vertices = _verticeVector[_pointer];
			_mesh.uv = _uvVector[_pointer];
			_pointer++;
		}
	}
	
	public void Run(float speed)
	{
		_status = 1;
		_pointer = _runIdx;
		_mesh.vertices = _verticeVector[_pointer];
		_mesh.uv = _uvVector[_pointer];
		// Example: speed 2 holds each frame for 12 ticks, and speed 3 for 8.
		intervalFrame = Mathf.RoundToInt(24.0f / speed);
		_pointer++;
		_fixedCount = 0;
	}

	public void Idle()
	{
		_status = 0;
		_pointer = _idleIdx;
		_mesh.vertices = _verticeVector[_pointer];
		_mesh.uv = _uvVector[_pointer];
		intervalFrame = IDLE_SPEED;
		_pointer++;
		_fixedCount = 0;
	}
	public int Attack(int showIdx)
	{
		_status = 2;
		_pointer = _attackIdx;
		// With no attack frames the mesh is left as it was, and the next FixedUpdate tick leaves
		// the attack state.
		if (_attackIdx != _dieIdx)
		{
			_mesh.vertices = _verticeVector[_pointer];
			_mesh.uv = _uvVector[_pointer];
		}
		intervalFrame = ATTACK_SPEED;
		_pointer++;
		_fixedCount = 0;
		// The result is the tick count until attack frame showIdx appears. Example: 3 × 8 = 24.
		return showIdx * ATTACK_SPEED;
	}
	public int GetAtkTotalTime()
	{
		// This counts ticks from the first frame to the last after _attackIdx. For monsters the
		// die frames count too. Example: 6 attack frames at speed 8 give 5 × 8 = 40.
		return ((_spritesCount - _attackIdx -1 ) * ATTACK_SPEED);
	}
	public bool IsRunning()
	{
		if (_status == 1)
			return true;
		return false;
	}
	public bool IsIdle()
	{
		if (_status == 0)
			return true;
		return false;
	}
	public bool IsAttacking()
	{
		if (_status == 2)
			return true;
		return false;
	}
	public void SetColor(Color col)
	{
		for(int i = 0; i<4; i++)
			_color[i] = col;
		_mesh.colors = _color;
	}
	public void ResetColor()
	{
		for(int i = 0; i<4; i++)
			_color[i] = Color.white;
		_mesh.colors = _color;
	}
	#endregion 스프라이트 애니메이션 제어

	#region 공격 속도 관련
	/// <summary>
	/// ATTACK_SPEED drops at least once, then keeps dropping while the attack outlasts the budget,
	/// unless another step would make frames × (speed - 1) fall below 5. Example: 6 frames, speed 8
	/// and budget 20 step down through 7 (35 ticks) and 6 (25 ticks) to 5 (20 ticks).
	/// </summary>
	public bool GradeDownAttackMotionSpeed(int useAtkRateFrame)
	{
		if ((_spritesCount - _attackIdx) * (ATTACK_SPEED-1) < 5)
			return false;

		ATTACK_SPEED--;
		
		while (useAtkRateFrame < GetAtkTotalTime()) {
			// Sprite의 수량을 기준으로 판단한다.
			if ((_spritesCount - _attackIdx) * (ATTACK_SPEED-1) < 5)
				return true;

			ATTACK_SPEED--;
		}
		
		return true;
	}
	/// <summary>
	/// The interval rises until the attack time reaches the budget, then steps back one. Example: 6
	/// frames, speed 4 and budget 30 go 20, 25, 30, ending at speed 5 and 25 ticks. If the budget
	/// is already met, the speed just drops by one. Once the speed passes IDLE_SPEED, the method
	/// returns without the step back.
	/// </summary>
	public bool GradeUpAttackMotionSpeed(int useAtkRateFrame)
	{
		while (useAtkRateFrame > GetAtkTotalTime()) {
			if (ATTACK_SPEED > IDLE_SPEED)
				return true;
			ATTACK_SPEED++;
		}
		
		ATTACK_SPEED--;
		return true;
	}
	#endregion
	
	#region 깊이 관련
	public int SortingOrder
	{
		get {return _renderer.sortingOrder;}
		// Child renderers move by the same difference, so their order relative to this sprite is
		// kept. Example: own 10 and child 12, set to 20, gives a child of 22.
		set { 
			int diff = value - _renderer.sortingOrder;
			_renderer.sortingOrder = value;

			for( int i = 0, c = this._meshRendererList.Count; i < c; i++ )
			{
				this._meshRendererList[i].sortingOrder += diff;
			}
		}
	}

	public void AddChildRenderer( Renderer mr )
	{
		this._meshRendererList.Add( mr );
	}

	public void DelChildRenderer( Renderer mr )
	{
	}
	#endregion
}
