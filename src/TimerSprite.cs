/*
 * Draws a four-digit timer as one mesh of four quads whose UVs are swapped to show digits. Awake
 * lays out the quads, precomputes UVs for ten digit glyphs placed side by side in the atlas, and
 * starts every slot on digit 0. UpdateTimer then splits a second count into minutes, tens and
 * ones, copies the matching glyph UVs into the last three slots and tints all digits red at five
 * seconds or less.
 */
using UnityEngine;

public sealed class TimerSprite : SpriteBase
{
	/// <summary>
	/// Pixel size of one digit glyph; it also becomes spriteSize and the UV step between glyphs.
	/// </summary>
	public Vector2 numberSize;
	/// <summary>
	/// Pulls outer quads toward the center: each quad shifts by one or two intervals toward x=0.
	/// </summary>
	public float numberIntervalX;
	
	Vector2[][] _uvVec;
	Vector2[] _uvVec4;
	Color[] _myColors;
	//UV座標間隔
	float _interval;

	int count;
	LScaleAnimation _scaleAni;
	
	[HideInInspector]
	public int curTime;

	void Awake()
	{
		DirectInitialize ();

		_scaleAni = GetComponent<LScaleAnimation> ();
		
		spriteSize = numberSize;

		_interval = spriteSize.x;

		if (spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			// Quads 0 and 1 sit left of center and 2 and 3 right, with a one-digit-wide gap
			// between 1 and 2 before intervals. Example: width 20, interval 2 gives quad x ranges
			// -46..-26, -28..-8, 8..28, 26..46.
			_mesh.vertices = new Vector3[]
			{
				new Vector3((-spriteSize.x * 2.5f + numberIntervalX * 2) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 2.5f + numberIntervalX * 2) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 1.5f + numberIntervalX * 2) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 1.5f + numberIntervalX * 2) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,

				new Vector3((-spriteSize.x * 1.5f + numberIntervalX) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 1.5f + numberIntervalX) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 0.5f + numberIntervalX) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((-spriteSize.x * 0.5f + numberIntervalX) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,

				new Vector3((spriteSize.x * 0.5f - numberIntervalX) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 0.5f - numberIntervalX) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 1.5f - numberIntervalX) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 1.5f - numberIntervalX) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				
				new Vector3((spriteSize.x * 1.5f - numberIntervalX * 2) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 1.5f - numberIntervalX * 2) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 2.5f - numberIntervalX * 2) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
				new Vector3((spriteSize.x * 2.5f - numberIntervalX * 2) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
			};
		}

		// Each quad reuses the 0,1,3 / 0,3,2 pattern offset by four vertices.
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3,2,
								 4,5,7,4,7,6,
								 8,9,11,8,11,10,
								 12,13,15,12,15,14
		};

		_uvVec4 = new Vector2[16];

		int MAX_TIME = 10;

		_uvVec = new Vector2[MAX_TIME][];

		// Without an atlas Awake returns with vertices and triangles set but no UVs, colors or
		// mesh assignment.
		if(atlas == null)return;


		spriteTopLeft.x = atlas.GetSprite(spriteName).x;
		spriteTopLeft.y = atlas.GetSprite(spriteName).y;

		int i = 0;
		//UV
		
		for (i = 0; i < MAX_TIME; ++i)
		{
			// _uvVec[d] holds the UVs of digit d, read from a glyph that starts d glyph widths
			// right of spriteName's rect.
			_uvVec[i] = new Vector2[]
			{
			new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
			new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * spriteTopLeft.y),
			new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
			new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * spriteTopLeft.y)
			};
			
			spriteTopLeft.x += _interval;
		}

		// All four slots start on glyph 0.
		for(i = 0; i < 4; i++)
		{
			_uvVec4[i] = _uvVec[0][i];
		}


		for(i = 0; i < 4; i++)
		{
			_uvVec4[i + 4] = _uvVec[0][i];
		}

		for(i = 0; i < 4; i++)
		{
			_uvVec4[i + 8] = _uvVec[0][i];
		}

		for(i = 0; i < 4; i++)
		{
			_uvVec4[i + 12] = _uvVec[0][i];
		}

		_mesh.uv = _uvVec4;

		Color _myCol = Color.white;
		_myColors = new Color[] { _myCol, _myCol, _myCol, _myCol,
			_myCol,_myCol,_myCol,_myCol,
			_myCol,_myCol,_myCol,_myCol,
			_myCol,_myCol,_myCol,_myCol};
		
		_mesh.colors = _myColors;

		//最佳化 
		_mesh.Optimize ();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
	}

	public void UpdateTimer(int seconds)
	{
		// Negative input is treated as zero, which also falls into the red range below.
		if(seconds <= 0)
		{
			seconds = 0;
		}

		curTime = seconds;

		if(seconds <= 5)
		{
			for(int i = 0; i < 16; i++)
			{
				_myColors[i] = Color.red;
			}

			// Toggling the component off and on restarts the scale animation on every call at five
			// seconds or less, but only outside PvP.
			if(DefineManager.IsPvp == false)
			{
				//另一種作法 直接初始化已算是早現
				_scaleAni.enabled = false;
				_scaleAni.enabled = true;
			}
		}
		else
		{
			for(int i = 0; i < 16; i++)
			{
				_myColors[i] = Color.white;
			}
		}

		_mesh.colors = _myColors;

        // Example: 125 gives first 2, second 0, third 5. first indexes the ten glyph sets, so it
        // must stay below 10.
        int first = seconds / 60;
        int second = seconds % 60 / 10;
        int third = seconds % 10;


		// Slot 0 (vertices 0-3) is never touched here and keeps glyph 0 from Awake.
		for(int i = 0; i < 4; i++)
		{
			_uvVec4[i + 4] = _uvVec[first][i];
		}

		for(int i = 0; i < 4; i++)
		{
			_uvVec4[i + 8] = _uvVec[second][i];
		}

		for(int i = 0; i < 4; i++)
		{
			_uvVec4[i + 12] = _uvVec[third][i];
		}

		_mesh.uv = _uvVec4;
	}

	public Vector2 Scale
	{
		set
		{
			scale = value;
			// Changing scale reruns the whole Awake, rebuilding vertices, UVs and colors.
			Awake();
		}
	}
}
