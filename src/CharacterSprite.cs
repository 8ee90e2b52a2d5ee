/*
 * Animates a character or monster as one textured quad by stepping through stored per-frame vertex
 * and UV sets. Setting IsMonster sizes the frame tables. Setting CharacName then copies animation
 * names from GameManager and requests an atlas, whose callback GetAtlas_SetMeshs lays frames into
 * consecutive slots as idle, run, attack and special segments. FixedUpdate shows one slot every
 * intervalFrame fixed steps and wraps _pointer inside the current segment. Run, Idle, Attack and
 * PlaySkillMotion jump to a segment start, and finished attack or special motions fall back to run
 * for monsters or to idle for characters.
 */
using UnityEngine;
using System.Collections.Generic;
using MySecurity;


public sealed class CharacterSprite : SpriteBase
{
	/// <summary>
	/// Segment being played; FixedUpdate uses it to pick the bounds that _pointer wraps within.
	/// </summary>
	private enum Status { idle, run, atk , special }
	private const string s_Collect = "Collect";

	public		bool	isMonster = false;
	public		bool	isIgnoreMotion = false;
    /// <summary>
    /// When set, OnDisable keeps the atlas and material assigned.
    /// </summary>
    private     bool    _isMaintainMemWhenDisable = false;
	
	public	string	characName;
	
	public	int		intervalFrame;		// 애니매이션 동작 딜레이
	
	/// <summary>
	/// Fixed steps per frame for idle, skills and the return after an attack; Run replaces it with
	/// 24/speed.
	/// </summary>
	private int IDLE_SPEED = 8;
	/// <summary>
	/// Fixed steps per attack frame; SetAtkMotionSpeed rewrites it, capped at 5.
	/// </summary>
	private int ATTACK_SPEED = 4;

	private Attack							_attack;
	private List<Renderer>					_meshRendererList;
	/// <summary>
	/// Four rows of sprite names (idle, run, attack, special), each _maximumAnimationCounts long,
	/// filled by CharacName.
	/// </summary>
	[HideInInspector] public string[][]		s_AnimationNames;
	/// <summary>
	/// Sprite whose rectangle MakeVertexAndUv turns into a quad; GetAtlas_SetMeshs sets it before
	/// each call.
	/// </summary>
	private	UISpriteData					_selSprite;
	private Vector2[][]						_uvVector;			// 프레임당 uv texture 위치.
	private Vector3[][]						_verticeVector;		// 프레임당 vertecile들 위치
	/// <summary>
	/// Tint for the four quad corners, changed by SetColor, AddColor and ResetColor.
	/// </summary>
	private Color[]							_color;
	/// <summary>
	/// When true, the special segment loops at its end instead of returning to run or idle.
	/// </summary>
	private bool							_isContinueSkillMotion = false;

	private int	_maximumAnimationCounts;
	/// <summary>
	/// Segment starts in the frame tables: each segment runs up to the next start, and _endIdx
	/// closes special. For monsters _idleIdx and _runIdx are both 0, so idle has no frames.
	/// </summary>
	private	int	_idleIdx; 
	private int _runIdx;
	private int _attackIdx;
	private int _specialIdx;
	private int _endIdx;
	private int _spritesCount;

	private Status			_status;
	/// <summary>
	/// Atlas index last requested, -1 when none; passed as the previous id on the next request and
	/// on disable.
	/// </summary>
	private MySecurityInt	_preCharacId;
	private bool			_isAwaked;

	private int	_fixedCount;							// frame 카운터.
	private	int	_pointer;								// 애니메이션 frame pointer
	private	int	_diePointer;    						// 사망 애니메이션 frame pointer
	private Color[] _colors;
	private bool	_isDie = false;

	private int _mySortingOrder = 0;

	/// <summary>
	/// Fills slot idx from _selSprite. UVs flip the atlas's top-down pixel y into bottom-up texture
	/// space, in the corner order bottom-left, top-left, bottom-right, top-right. For a 32 by 32
	/// sprite at (64, 0) in a 256 by 256 texture, u spans 0.25 to 0.375 and v spans 0.875 to 1.
	/// </summary>
	private void MakeVertexAndUv(int idx)
	{
        Vector3 v = new Vector3();
        v.x = _selSprite.x;
        v.y = _selSprite.y;

        Vector3 v2 = new Vector3();
        v2.x = _selSprite.width;
        v2.y = _selSprite.height;

        _uvVector[idx][0] = new Vector2(1.0f / _texWidth * v.x, 1.0f - 1.0f / _texHeight * (v.y + v2.y));
        _uvVector[idx][1] = new Vector2(1.0f / _texWidth * v.x, 1.0f - 1.0f / _texHeight * v.y);
        _uvVector[idx][2] = new Vector2(1.0f / _texWidth * (v.x + v2.x), 1.0f - 1.0f / _texHeight * (v.y + v2.y));
        _uvVector[idx][3] = new Vector2(1.0f / _texWidth * (v.x + v2.x), 1.0f - 1.0f / _texHeight * v.y);

        // The padding difference shifts the quad so trimmed sprites line up with their untrimmed
        // frame.
        float adjustX = (_selSprite.paddingLeft - _selSprite.paddingRight);
        float adjustY = (_selSprite.paddingBottom - _selSprite.paddingTop);

        // Centered pivot: the quad spans half the scaled size each way, offset by half the padding
        // shift.
        if (spriteOrientation == SpriteOrientation.MiddleCenter)
        {
            _verticeVector[idx][0] = new Vector3(-v2.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, -v2.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
            _verticeVector[idx][1] = new Vector3(-v2.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, v2.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
            _verticeVector[idx][2] = new Vector3(v2.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, -v2.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
            _verticeVector[idx][3] = new Vector3(v2.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, v2.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
        }
        else if (spriteOrientation == SpriteOrientation.BottomCenter)
        {
            // Bottom pivot: the bottom edge sits at the scaled vertical padding shift, and the
            // full horizontal shift moves it sideways.
            _verticeVector[idx][0] = new Vector3(-v2.x * 0.5f *scale.x + adjustX * scale.x, adjustY * scale.y) * _pixelPerWorldUnit;
            _verticeVector[idx][1] = new Vector3(-v2.x*0.5f* scale.x+ adjustX * scale.x, v2.y * scale.y+ adjustY * scale.y) * _pixelPerWorldUnit;
            _verticeVector[idx][2] = new Vector3( v2.x * 0.5f*scale.x+ adjustX * scale.x, adjustY * scale.y) * _pixelPerWorldUnit;
            _verticeVector[idx][3] = new Vector3(v2.x * 0.5f * scale.x + adjustX * scale.x, v2.y * scale.y + adjustY * scale.y) * _pixelPerWorldUnit;
        }
    }

	/// <summary>
	/// Runs once per cycle: PreSave clears _isAwaked, and the IsMonster setter calls Awake again
	/// while it is clear.
	/// </summary>
	void Awake()
	{
		if(_isAwaked)	return;

		_isAwaked = true;

		if(GameManager.Instance != null)
		{
			_maximumAnimationCounts = 9;
		}

		BaseInitialize ();




		_color = new Color[4];
		for(int i=0;i<4;i++)
		{
			_color[i] = Color.white;
		}

		intervalFrame = IDLE_SPEED;
		
		_meshRendererList = new List<Renderer> ();
		
		if (_preCharacId == null) {
			_preCharacId = new MySecurityInt(-1, MySecurity.MySecurityType.none);
		}
		
		// During in-game loading, LoadComp is subscribed so the atlas is requested again once
		// loading completes.
		if(GameManager.Instance.isLoadingIngame)
		{
			PlayManager.Instance.loadCompAction += LoadComp;
		}
    }


	void Start()
	{
		SaveAndLoad.Instance.preSaveAction += PreSave;
	}

	/// <summary>
	/// Clearing the flag before a save makes the next IsMonster set rerun Awake.
	/// </summary>
	void PreSave()
	{
		_isAwaked = false;
	}

    public void LoadComp()
    {
        // Forgetting the previous id makes the next request pass -1 instead of the old atlas
        // index.
        _preCharacId.Value = -1;

        if (base.gameObject.activeInHierarchy)
        {
			// Reassigning the current name rebuilds names, atlas and frames; inactive objects skip
			// this.
			CharacName = characName;
        }
    }

	void OnEnable()
	{
		_isDie = false;

		// Monsters resume in the run segment; characters keep their status.
		if(isMonster){
			_status = Status.run;
		}
	}
	
	void OnDisable()
	{
        if (_isMaintainMemWhenDisable) return;

		if(_preCharacId != null && _preCharacId.Value >= 0 && GameManager.Instance != null)
		{
            // Calls the getter with index -1, the held id and no callback, then forgets the id and
            // drops atlas and material.
            if (isMonster)
                GameManager.Instance.GetMonAtlas(-1, _preCharacId.Value, null);
            else
                GameManager.Instance.GetCharacAtlas(-1, _preCharacId.Value, null);

			_preCharacId.Value = -1;

			atlas					= null;
			_renderer.sharedMaterial	= null;
		}
	}

	public void SetMyAttack(Attack attack)
	{
		_attack = attack;
	}

	public bool IsMonster
	{
		get { return isMonster; }
		set
		{
			isMonster = value;

			if(!_isAwaked)	Awake ();
				// This allocation runs on every set, not only after Awake was just called.
				s_AnimationNames = new string[4][];

			for(int i=0;i<4;i++)
			{
				s_AnimationNames[i] = new string[_maximumAnimationCounts];
			}

			// Each of the four rows gets one slot per possible frame, 36 when the count is 9, and
			// every slot starts as a zero quad.
			_uvVector = new Vector2[_maximumAnimationCounts*4][];
			_verticeVector = new Vector3[_maximumAnimationCounts*4][];
			for(int i=0;i < _maximumAnimationCounts*4;i++)
			{
				_uvVector[i] = new Vector2[] {Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero};
				_verticeVector[i] = new Vector3[] {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
			}

			_mesh.vertices = _verticeVector[0];
			// Triangles 0,1,3 and 0,3,2 cover the quad in the corner order MakeVertexAndUv writes.
			_mesh.triangles = new int[6]{0,1,3,0,3,2};
			_mesh.uv = _uvVector[0];
		}
	}

	public string CharacName
	{
		get { return characName; }
		set
		{
			// The guard checks the incoming value, which must hold characters 1 to 3.
			if(value == null || value.Length < 4)	return;

			// 캐릭터 10001 , 몬스터 1001
			int idx = ((value[1]-48) * 100) + ((value[2]-48) * 10) + (value[3]-48);

			// Characters 1 to 3 are read as a three-digit index, so "10001" gives 0 and "1001"
			// gives 1; that index selects the name row in GameManager's tables and the atlas to
			// request.
			for(int i=0;i<4;i++)
			{
				for(int j=0;j < _maximumAnimationCounts;j++)
				{
				    s_AnimationNames[i][j] = GameManager.Instance.s_CharAniNames[i][idx][j];
				}
			}

			characName = value;

            // The request carries the previous id, and the new id is stored only after it;
            // GetAtlas_SetMeshs builds the frames.
            if(isMonster)
                GameManager.Instance.GetMonAtlas(idx, _preCharacId.Value, GetAtlas_SetMeshs);
            else
                GameManager.Instance.GetCharacAtlas(idx, _preCharacId.Value, GetAtlas_SetMeshs);

			_preCharacId.Value = idx;
		}
	}

    /// <summary>
    /// Builds every frame slot from the delivered atlas and records each segment start. A null
    /// GetSprite ends a segment, and the loops stop after 9 frames so they never read past a row of
    /// 9 names.
    /// </summary>
    private void GetAtlas_SetMeshs(UIAtlas getAtlas)
    {
		atlas = getAtlas;
		_renderer.sharedMaterial = getAtlas.spriteMaterial;
		
		// Texture size is updated only when the material has a texture; otherwise the earlier size
		// stays.
		if(_renderer.sharedMaterial && _renderer.sharedMaterial.mainTexture)
		{
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;
		}

		int i = 0;
		int j = 0;
		
        _idleIdx = 0;

		// Monsters have no idle frames: run starts at slot 0 with the first idle sprite, then
		// takes run names from index 1, or from 0 if that sprite is missing.
		if(isMonster)
		{
			i = 0;
			_runIdx = j;
			if( (_selSprite = getAtlas.GetSprite(s_AnimationNames[0][i]))  != null)
			{
					MakeVertexAndUv(j);
					++j;
					++i;
			}
			
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[1][i]))  != null)
			{
				// A frame narrower than 10 px, from the third on, is replaced by the one two steps back.
				if( i >= 2 && _selSprite.width < 10)		_selSprite = getAtlas.GetSprite(s_AnimationNames[1][i-2]);

				MakeVertexAndUv(j);
				++j;
				++i;

				if(i>=9)	break;		// 최대 9개 넘으면 안됨...
			}
			
			i = 0;
			_attackIdx = j;
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[2][i]))  != null)
			{
				MakeVertexAndUv(j);
				
				++j;
				++i;
				
				if(i>=9)	break;		// 최대 9개 넘으면 안됨...
			}
			
			
			i = 0;
			_specialIdx = j;
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[3][i]))  != null)
			{
				MakeVertexAndUv(j);
				
				++j;
				++i;

				if(i>=9)	break;		// 최대 9개 넘으면 안됨...
			}

			_endIdx = j;
		}
		else
		{
			// Takes up to four idle frames. i advances only on success, so a missing sprite makes
			// the remaining passes retry it and add nothing. A fourth frame under 10 px wide is
			// swapped for frame 1.
			for(int l=0;l<4;l++)
			{
			    if( (_selSprite = getAtlas.GetSprite(s_AnimationNames[0][i])) != null)
			    {
				    if(i == 3 && getAtlas.GetSprite(s_AnimationNames[0][i]).width < 10)	_selSprite =  getAtlas.GetSprite(s_AnimationNames[0][1]);

				    MakeVertexAndUv(j);

				    ++j;
				    ++i;
			    }
			}
			
			// With exactly three idle frames, frame 1 is appended so idle plays 0, 1, 2, 1.
			if(i == 3)
			{
				_selSprite = getAtlas.GetSprite(s_AnimationNames[0][1]);
				MakeVertexAndUv(j);
				++j;
			}
			
			i = 0;
            _runIdx = j;
			// Run also opens with the first idle sprite, followed by run names from index 1.
			if( (_selSprite = getAtlas.GetSprite(s_AnimationNames[0][i]))  != null)
			{
					MakeVertexAndUv(j);
					++j;
					++i;
			}
			
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[1][i]))  != null)
			{
				// A fourth run frame under 10 px ends the segment before it is added.
				if(i == 3 && _selSprite.width < 10)	break;
				
				MakeVertexAndUv(j);
				++j;
				++i;

				if(i>=9)	break;		// 최대 9개 넘으면 안됨...
			}
			
			//0으로 새로 만든 atlas면 원래 것의 좌표들로 다시 매핑해준다.
			if(i == 1)
			{
				// Copies idle slots 1 to _runIdx-1 after the run start, using slot 1 in place of
				// slot 3; with _runIdx 4 this fills slots 5, 6 and 7 from 1, 2 and 1.
				for(int u=1;u < _runIdx;++u)
				{
					if(u != 3)
					{
						for(int y=0;y<4;++y)
						{
							_uvVector[_runIdx+u][y] = _uvVector[u][y];
							_verticeVector[_runIdx+u][y] = _verticeVector[u][y];
						}
					}
					else
					{
						for(int y=0;y<4;++y)
						{
							_uvVector[_runIdx+u][y] = _uvVector[1][y];
							_verticeVector[_runIdx+u][y] = _verticeVector[1][y];
						}
					}
					
						++j;
				}
			}
			else if(i == 2)
			{
				// With one run frame, run sprite 1 is added a second time.
				if((_selSprite = getAtlas.GetSprite(s_AnimationNames[1][1]))  != null)
				{
					MakeVertexAndUv(j);
					++j;
				}
			}

			i = 0;
			_attackIdx = j;
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[2][i]))  != null)
			{
				MakeVertexAndUv(j);
				
				++j;
				++i;

				if(i>=9)	break;		// 최대 9개 넘으면 안됨...
			}
			
			i = 0;
			_specialIdx = j;
			while( (_selSprite = getAtlas.GetSprite(s_AnimationNames[3][i]))  != null)
			{
				MakeVertexAndUv(j);
				
				++j;
				++i;

                if (i >= 9) break;		// 최대 9개 넘으면 안됨...
			}

			_endIdx = j;
		}
		// _spritesCount is the number of slots filled; the mesh shows slot 0 until the first step.
		_spritesCount = j;
		
		_mesh.vertices	= _verticeVector[0];
		_mesh.uv		= _uvVector[0];
		
		_mesh.RecalculateBounds();
    }

	/// <summary>
	/// Every intervalFrame fixed steps, wraps _pointer inside the current segment, shows that slot
	/// and advances it, so a segment end is seen on the tick after its last frame.
	/// </summary>
	void FixedUpdate()
    {
		++_fixedCount;
		
		if(_fixedCount >= intervalFrame)
		{
			_fixedCount = 0;

			switch(_status)
			{
				case Status.idle :
					if(_pointer >= _runIdx)
					{
						_pointer = _idleIdx;
					}
					break;
					
				case Status.run :
					if(_pointer >= _attackIdx)
					{
						_pointer = _runIdx;
					}
					break;
					
				case Status.atk :
					if(_pointer >= _specialIdx)
					{
						if(isMonster)
						{
							_status = Status.run;
                            intervalFrame = IDLE_SPEED;

                            // The last run slot is shown now, and the next tick wraps to _runIdx
                            // in the run case.
                            _pointer = _attackIdx - 1;
						}
						else
						{
							_status = Status.idle;
                            // The last idle slot is shown now, and the next tick wraps to
                            // _idleIdx.
                            _pointer = _runIdx - 1;
                            intervalFrame = IDLE_SPEED;

                            if (_attack != null)
                                _attack.IsCanAttack = true;
                        }
					}
					break;
				case Status.special:
					if (_pointer >= _endIdx)
					{
						if (_isContinueSkillMotion)
						{
							// With an empty special segment, the last two attack slots loop,
							// starting from _endIdx-2.
							_pointer = _specialIdx == _endIdx ? _endIdx - 2 : _specialIdx;
							intervalFrame = IDLE_SPEED;
						}
						else if (isMonster)
						{
							_status = Status.run;
							intervalFrame = IDLE_SPEED;

							_pointer = _attackIdx - 1;
						}
						else
						{
							_status = Status.idle;
							_pointer = _runIdx - 1;
							intervalFrame = IDLE_SPEED;

							if (_attack != null)
								_attack.IsCanAttack = true;
						}
					}
					break;
				default :
					// Any other status holds the last slot and lowers alpha by 0.1 per tick, with
					// _diePointer cycling 0 to 9.
					if(_pointer >= _spritesCount)		_pointer = _spritesCount-1;
	
					AddColor(new Color( 0,0,0,-0.1f));
						
					++_diePointer;
						
					if(_diePointer >= 10)	_diePointer = 0;
					break;
			}
			
			_mesh.vertices	= _verticeVector[_pointer];
			_mesh.uv		= _uvVector[_pointer];
			
			++_pointer;
		}
	}
	
	public void Stun()
	{
		if(isIgnoreMotion)	return;

		// 3000 steps per frame freezes the animation; SetRunSpeed leaves values of 2000 or more
		// alone, so only ClearStun ends it.
		intervalFrame = 30 * 100;
	}
	
	public void ClearStun(float speed)
	{

		// 24/speed rounded: speed 2 gives 12 fixed steps per frame, speed 3 gives 8.
		intervalFrame = Mathf.RoundToInt(24/speed);
	}

	public void SetRunSpeed(float speed)
	{
		if(intervalFrame < 100*20)
			intervalFrame = Mathf.RoundToInt(24/speed);
	}

	public void Run(float speed)
	{
		// Ignored while dying or during a skill motion.
		if(_isDie || _status == Status.special)	return;

		_status = Status.run;

		_pointer = _runIdx;
		// The first slot is shown at once; the pointer then moves past it and the step counter
		// restarts, so the next frame waits a full interval.
		EmptySingleton<p_MeshManager>.Instance.UpdateMesh(_mesh, _verticeVector[_pointer], _uvVector[_pointer]);
		intervalFrame = Mathf.RoundToInt(24/speed);

		++_pointer;
		_fixedCount = 0;
	}

    public void Idle()
    {
		if(_isDie || _status == Status.special)	return;
		
		_status = Status.idle;

		_pointer = _idleIdx;
		EmptySingleton<p_MeshManager>.Instance.UpdateMesh(_mesh, _verticeVector[_pointer], _uvVector[_pointer]);
		intervalFrame = IDLE_SPEED;
		
		++_pointer;
		_fixedCount = 0;
		
    }


	public int Attack(int showIdx)
	{
		// During a skill no attack motion starts, but the same timing is returned.
		if(_status == Status.special)
		{
			return showIdx * ATTACK_SPEED;
		}

		if(_attack != null)
		{
			_attack.IsCanAttack = false;
		}

		_status = Status.atk;
		
		_pointer = _attackIdx;
		EmptySingleton<p_MeshManager>.Instance.UpdateMesh(_mesh, _verticeVector[_pointer], _uvVector[_pointer]);
		intervalFrame = ATTACK_SPEED;
		
		++_pointer;
		_fixedCount = 0;
		
		// Returns showIdx attack intervals in fixed steps, e.g. 3 * 4 = 12 at the default speed.
		return showIdx * ATTACK_SPEED;
	}


	public void PlaySkillMotion(bool isContinueMotion)
	{
		_isContinueSkillMotion = isContinueMotion;

		if (_attack != null)
		{
			_attack.IsCanAttack = false;
		}

		_status = Status.special;

		// An empty special segment starts from the second-to-last attack slot, as FixedUpdate's
		// loop does.
		_pointer = _specialIdx == _endIdx ? _endIdx - 2 : _specialIdx;
		EmptySingleton<p_MeshManager>.Instance.UpdateMesh(_mesh, _verticeVector[_pointer], _uvVector[_pointer]);
		intervalFrame = IDLE_SPEED;

		_fixedCount = 0;
	}

	public void StopSkillMotion()
	{
		// The loop then ends at the next segment end, and attacks may resume at once.
		_isContinueSkillMotion = false;
		if(_attack != null)
		{
			_attack.IsCanAttack = true;
		}
	}

	public void MonsterDie(GameObject collectObj)
	{
		// Blocks Run and Idle until OnEnable clears the flag.
		_isDie = true;
	}

	void Collect()
	{
	}
	
	private int GetAtkFrameCount
	{
		get
		{
            // Counts attack and special slots together, at least 1.
            int count = _spritesCount - _attackIdx;
			if(count <= 0)	count = 1;
			
			return count;
		}
	}
	
	public int GetAtkTotalTime()
	{
		return GetAtkFrameCount * ATTACK_SPEED;
	}
	
	public int GetAtkTime(int showIdx)
	{
		return showIdx * ATTACK_SPEED;
	}

	public bool IsRunning()
	{
		return (_status == Status.run);
	}

	public bool IsIdle()
	{
		return (_status == Status.idle);
	}

	public bool IsAttacking()
	{
		return (_status == Status.atk);
	}

	public void SetColor(Color col)
	{
		for(int i=0;i<4;++i)
		{
			_color[i] = col;
		}

		EmptySingleton<p_MeshManager>.Instance.UpdateColorMesh(_mesh, _color);
	}

	public void AddColor(Color col)
	{
		for(int i=0;i<4;++i)
		{
			_color[i] += col;
		}

		EmptySingleton<p_MeshManager>.Instance.UpdateColorMesh(_mesh, _color);
	}

	public void ResetColor()
	{
		for(int i=0;i<4;++i)
		{
			_color[i] = Color.white;
		}

		_mesh.colors	= _color;
	}

    
	
	public int SetAtkMotionSpeed(int useAtkRateFrame)
    {
		// Integer division: 30 over 6 slots gives 5; 40 gives 6, capped to 5, so 30 is returned. A
		// rate below the slot count gives 0, and FixedUpdate then advances on every fixed step.
		ATTACK_SPEED = useAtkRateFrame / GetAtkFrameCount;
		
		if(ATTACK_SPEED > 5)
		{
			ATTACK_SPEED = 5;
		}
		
		return ATTACK_SPEED * GetAtkFrameCount;
	}

	public int SortingOrder
	{
		get{return _mySortingOrder;}
		set
		{
			// The main renderer gets the absolute order and child renderers the change: going from
			// 5 to 8 shifts each child by 3.
			int factor = value-_mySortingOrder;

			EmptySingleton<p_PlayManager>.Instance.UpdateSortingOrder(_renderer, value, true);
			_mySortingOrder = value;

			if(_meshRendererList == null)	return;
			
			lock(_meshRendererList)
			{
				for(int i=0;i < _meshRendererList.Count;++i)
				{
					if(_meshRendererList[i] != null)
						EmptySingleton<p_PlayManager>.Instance.UpdateSortingOrder(_meshRendererList[i], factor, false);
				}
			}
		}
	}

	public void AddChildRenderer(Renderer mr)
	{
		lock(_meshRendererList)
		{
			_meshRendererList.Add(mr);
		}
	}

	public void DelChildRenderer(Renderer mr)
	{
		lock(_meshRendererList)
		{
			_meshRendererList.Remove(mr);
		}
	}

    public int MaximumAnimationCount
    {
        set
        {
            // Resizes only the name rows; the frame tables keep their size until IsMonster is set.
            // Awake assigns 9 when GameManager exists, replacing a value set before it ran.
            _maximumAnimationCounts = value;

            s_AnimationNames = new string[4][];

            for (int i = 0; i < 4; i++)
            {
                s_AnimationNames[i] = new string[_maximumAnimationCounts];
            }
        }
    }

    public bool IsMaintainMemWhenDisable
    {
        set { _isMaintainMemWhenDisable = value; }
    }
}
