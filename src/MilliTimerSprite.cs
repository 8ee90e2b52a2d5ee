/*
 * Draws a six-digit counter as one mesh of six quads, each showing one of ten digit glyphs taken
 * from a single row in the atlas. Awake builds the quads, works out the UV rectangle of every
 * glyph and shows all zeros in white. UpdateTimer splits a frame count into six digits, copies the
 * matching glyph UVs onto each quad and tints the whole mesh red once the count is 300 or less.
 * Awake must find an atlas before UpdateTimer is called, because the colors and glyph UVs are only
 * filled after the atlas check.
 */
using UnityEngine;

public sealed class MilliTimerSprite : SpriteBase {

	/// <summary>
	/// Pixel size of one glyph. Awake copies it into spriteSize, so it sets both the quad size and
	/// the step between glyphs in the atlas.
	/// </summary>
	public Vector2 numberSize;
	/// <summary>
	/// Adjacent digit quads overlap by this many pixels, so a larger value draws the digits closer
	/// together.
	/// </summary>
	public float numberIntervalX;
	/// <summary>
	/// UVs for digits 0 to 9, indexed by digit value. Each holds four corners in the same
	/// bottom-left, top-left, bottom-right, top-right order as each quad's vertices.
	/// </summary>
	Vector2[][] _uvVec;
	/// <summary>
	/// The 24 UVs on the mesh, four per quad, overwritten in place by UpdateTimer.
	/// </summary>
	Vector2[] _uvVec4;
	Color[] _myColors;
	float _interval;
	int count = 0;

	void Awake() {

		DirectInitialize();

		spriteSize = numberSize;
		_interval = spriteSize.x;

		if ( spriteOrientation == SpriteOrientation.MiddleRight ) {

			// The quads form three pairs of digits. The two digits in a pair overlap by
			// numberIntervalX, and pairs are separated by one glyph width minus two intervals. The
			// last quad ends at x = 0. Example with glyph width 10 and interval 2: quad 0 spans
			// -66 to -56, quad 1 spans -58 to -48, and quad 2 spans -42 to -32, before scale and
			// _pixelPerWorldUnit are applied.
			_mesh.vertices = new Vector3[] {new Vector3( ( -spriteSize.x * 8 + numberIntervalX * 7) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (- spriteSize.x * 8 + numberIntervalX * 7) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 7 + numberIntervalX * 7) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (-spriteSize.x * 7 + numberIntervalX * 7) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 7 + numberIntervalX * 6) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (- spriteSize.x * 7 + numberIntervalX * 6) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 6 + numberIntervalX * 6) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (-spriteSize.x * 6 + numberIntervalX * 6) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 5 + numberIntervalX * 4) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (- spriteSize.x * 5 + numberIntervalX * 4) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 4 + numberIntervalX * 4) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (-spriteSize.x * 4 + numberIntervalX * 4) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 4 + numberIntervalX * 3) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (- spriteSize.x * 4 + numberIntervalX * 3) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 3 + numberIntervalX * 3) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (-spriteSize.x * 3 + numberIntervalX * 3) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x * 2 + numberIntervalX) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (- spriteSize.x * 2 + numberIntervalX) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (-spriteSize.x + numberIntervalX) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (-spriteSize.x + numberIntervalX) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( -spriteSize.x * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( -spriteSize.x * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( 0, -spriteSize.y * scale.y / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( 0, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,};
		}

		else if ( spriteOrientation == SpriteOrientation.MiddleLeft ) {

			// The same row mirrored: the first quad starts at x = 0 and the row extends right by
			// eight glyph widths minus seven intervals.
			_mesh.vertices = new Vector3[] {new Vector3( 0.0f, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( 0.0f, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( spriteSize.x * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( spriteSize.x * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x - numberIntervalX) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x - numberIntervalX) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 2 - numberIntervalX) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 2- numberIntervalX) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 3 - numberIntervalX * 3) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 3 - numberIntervalX * 3) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 4 - numberIntervalX * 3) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 4 - numberIntervalX * 3) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 4 - numberIntervalX * 4) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 4 - numberIntervalX * 4) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 5 - numberIntervalX * 4) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 5 - numberIntervalX * 4) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 6 - numberIntervalX * 6) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 6 - numberIntervalX * 6) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 7 - numberIntervalX * 6) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 7 - numberIntervalX * 6) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 7 - numberIntervalX * 7) * scale.x, -spriteSize.y * scale.y / 2.0f ) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 7 - numberIntervalX * 7) * scale.x, (spriteSize.y * scale.y) / 2.0f ) * _pixelPerWorldUnit,
			new Vector3( (spriteSize.x * 8 - numberIntervalX * 7) * scale.x, (-spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit, 
			new Vector3( (spriteSize.x * 8 - numberIntervalX * 7) * scale.x, (spriteSize.y * scale.y) / 2.0f) * _pixelPerWorldUnit,};
		}

		// Each quad uses triangles (0,1,3) and (0,3,2), offset by four vertices per quad.
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3, 2, 4, 5, 7, 4, 7, 6, 8, 9, 11, 8, 11, 10, 12, 13, 15, 12, 15, 14,
									  16, 17, 19, 16, 19, 18, 20, 21, 23, 20, 23, 22};

		_uvVec4 = new Vector2[24];
		const int num = 10;
		_uvVec = new Vector2[num][];
		// Without an atlas, Awake stops here and _myColors stays null, so UpdateTimer cannot run.
		if ( atlas == null) return;

		// Only digit 0 is looked up. Digits 1 to 9 are read one glyph width apart to its right.
		spriteTopLeft.x = atlas.GetSprite(spriteName).x;
		spriteTopLeft.y = atlas.GetSprite(spriteName).y;
		for (int i = 0; i < num; i++) {
			// A pixel coordinate is divided by the texture size, and v is flipped because atlas y
			// grows downward. Example: texture width 512, digit 0 at x = 64, width 16 gives digit
			// 3 a u range of 112/512 to 128/512.
			_uvVec[i] = new Vector2[] {
				new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
				new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
				new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
				new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			};
			// This moves spriteTopLeft.x itself, so after Awake it lies ten glyphs past digit 0.
			spriteTopLeft.x += _interval;
		}
		for (int i = 0; i < 4; i++)
			_uvVec4[i] = _uvVec[0][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 4] = _uvVec[0][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 8] = _uvVec[0][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 12] = _uvVec[0][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 16] = _uvVec[0][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 20] = _uvVec[0][i];
		_mesh.uv = _uvVec4;

		Color c = Color.white;
		_myColors = new Color[] {
			c, c, c, c, c, c, c, c, c, c,
			c, c, c, c, c, c, c, c, c, c,
			c, c, c, c
		};

		_mesh.colors = _myColors;

		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
	}

	public void UpdateTimer(int leftFrame) {
		// Negative counts are clamped to 0, so every digit shows 0.
		if (leftFrame <= 0) {
			leftFrame = 0;
		}

		// The tint is reapplied on every call: red for counts from 0 to 300, white above 300.
		if (leftFrame <= 300) {
			for (int i = 0; i < 24; i++)
				_myColors[i] = Color.red;
		}
		else {
			for (int i = 0; i < 24; i++)
				_myColors[i] = Color.white;
		}
		_mesh.colors = _myColors;

		// The count is split into whole 3600-frame blocks, whole 60-frame blocks in the rest, and
		// 0 to 59 leftover frames. Example: 7385 gives aHou 2, aBun 3 and aCho 5.
		int aHou = leftFrame / 3600;
		leftFrame = leftFrame % 3600;
		int aBun = leftFrame / 60;
		leftFrame = leftFrame % 60;
		int aCho = leftFrame;

		int hou1, hou2, bun1, bun2, cho1, cho2;
		// aHou must stay below 100 because hou1 indexes the ten-entry _uvVec, so counts of 360000
		// or more throw. aBun is below 60, so bun1 is at most 5.
		hou1 = aHou / 10;
		hou2 = aHou % 10;
		bun1 = aBun / 10;
		bun2 = aBun % 10;

		// cho1 counts 6-frame groups (0 to 9). cho2 scales the 0 to 5 frames left over to tenths
		// of a group, truncated to 0, 1, 3, 5, 6 or 8. For aCho 5, cho2 = int(5 / 6 * 10) = 8, so
		// 7385 shows 02 03 08.
		cho1 = aCho / 6;
		cho2 = (int)((aCho - cho1 * 6) * 1.0f / 6 * 10);

		// In both orientations the slots run left to right, so hou1 is drawn in the leftmost quad.
		for (int i = 0; i < 4; i++)
			_uvVec4[i] = _uvVec[hou1][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 4] = _uvVec[hou2][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 8] = _uvVec[bun1][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 12] = _uvVec[bun2][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 16] = _uvVec[cho1][i];
		for (int i = 0; i < 4; i++)
			_uvVec4[i + 20] = _uvVec[cho2][i];

		_mesh.uv = _uvVec4;
	}
}
