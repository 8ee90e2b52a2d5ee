using System;
using UnityEngine;

/// <summary>
/// Draws one vertex-tinted quad. Its texture rectangle comes from an atlas sprite, or from
/// spriteTopLeft and spriteSize when there is no atlas, and it is anchored by spriteOrientation.
/// FinalAwake builds the vertices, the UVs and four vertex colors from color. The MyColor setter
/// later retints the quad without rebuilding it. SpriteName, Scale and Refresh all run Awake again,
/// which rebuilds the mesh and resets the tint to color, discarding any value set through MyColor.
/// </summary>
public sealed class MyColorSprite : SpriteBase {

	public Color color;

	Color[] _myColors;

	public void Awake() {
		// If BaseInitialize returns true, the mesh is built now. FinalAwake is also handed to it
		// as a callback.
		if ( base.BaseInitialize( new Action( this.FinalAwake ) ) ) {
			this.FinalAwake();
		}
		else {

			// The placeholder colors and vertices let MyColor work before FinalAwake. A mesh
			// rejects a colors array whose length differs from its vertex count.
			if ( _myColors == null ) {
				_myColors = new Color[4];
			}

			if ( this._mesh.vertices.Length < 4 ) {
				this._mesh.vertices = new Vector3[] {
					Vector3.zero,
					Vector3.zero,
					Vector3.zero, 
					Vector3.zero,
				};
			}
		}
	}

	private void FinalAwake() {
		float xoffset = 0.0f;
		float yoffset = 0.0f;	// 패딩 얻어옴
		// Without an atlas, the serialized rectangle is used and the padding stays 0.
		if ( this.atlas ) {
			UISpriteData sprite = this.atlas.GetSprite( this.spriteName );
			this.spriteTopLeft.x = sprite.x;
			this.spriteTopLeft.y = sprite.y;
			this.spriteSize.x = sprite.width;
			this.spriteSize.y = sprite.height;
			// Only the MiddleCenter quad uses the padding, shifted by half its value.
			xoffset = sprite.paddingLeft - sprite.paddingRight;
			yoffset = sprite.paddingBottom - sprite.paddingTop;
		}

		if ( this.spriteOrientation == SpriteOrientation.MiddleCenter ) {
			this._mesh.vertices = new Vector3[] {
                new Vector3(( -this.spriteSize.x * this.scale.x / 2.0f ) + ( xoffset * this.scale.x / 2.0f ), ( -this.spriteSize.y * this.scale.y / 2.0f ) + ( yoffset * this.scale.y / 2.0f )) * this._pixelPerWorldUnit,
                new Vector3(( -this.spriteSize.x * this.scale.x / 2.0f ) + ( xoffset * this.scale.x / 2.0f ), ( this.spriteSize.y * this.scale.y / 2.0f ) + ( yoffset * this.scale.y / 2.0f )) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * this.scale.x / 2.0f ) + ( xoffset * this.scale.x / 2.0f ), ( -this.spriteSize.y * this.scale.y / 2.0f ) + ( yoffset * this.scale.y / 2.0f )) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * this.scale.x / 2.0f ) + ( xoffset * this.scale.x / 2.0f ), ( this.spriteSize.y * this.scale.y / 2.0f ) + ( yoffset * this.scale.y / 2.0f )) * this._pixelPerWorldUnit
			};
		}
		else if ( this.spriteOrientation == SpriteOrientation.MiddleLeft ) {
			this._mesh.vertices = new Vector3[] {
                new Vector3(0.0f, -this.spriteSize.y * this.scale.y / 2.0f) * this._pixelPerWorldUnit,
                new Vector3(0.0f, (this.spriteSize.y * this.scale.y) / 2.0f) * this._pixelPerWorldUnit,
                new Vector3(this.spriteSize.x * this.scale.x, (-this.spriteSize.y * this.scale.y) / 2.0f) * this._pixelPerWorldUnit,
                new Vector3(this.spriteSize.x * this.scale.x, (this.spriteSize.y * this.scale.y) / 2.0f) * this._pixelPerWorldUnit
			};
		}
		else if ( spriteOrientation == SpriteOrientation.TopCenter ) {
			// The quad hangs below y = 0 and is centered on x.
			this._mesh.vertices = new Vector3[] {
                new Vector3(( -this.spriteSize.x * 0.5f * this.scale.x ), ( -this.spriteSize.y * this.scale.y )) * this._pixelPerWorldUnit,
                new Vector3(( -this.spriteSize.x * 0.5f * this.scale.x ), (0.0f)) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * 0.5f * this.scale.x ), ( -this.spriteSize.y * this.scale.y )) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * 0.5f * this.scale.x ), (0.0f)) * this._pixelPerWorldUnit
			};
		}
		else if ( spriteOrientation == SpriteOrientation.TopLeft ) {
			this._mesh.vertices = new Vector3[] {
                new Vector3(0.0f, -this.spriteSize.y * this.scale.y) * this._pixelPerWorldUnit,
                new Vector3(0.0f, 0.0f) * this._pixelPerWorldUnit,
                new Vector3(this.spriteSize.x * this.scale.x, -this.spriteSize.y * this.scale.y) * this._pixelPerWorldUnit,
                new Vector3(this.spriteSize.x * this.scale.x, 0.0f) * this._pixelPerWorldUnit
			};
		}
		else if ( spriteOrientation == SpriteOrientation.BottomCenter ) {
			this._mesh.vertices = new Vector3[] {
                new Vector3(( -this.spriteSize.x * this.scale.x * 0.5f ), (0.0f)) * this._pixelPerWorldUnit,
                new Vector3(( -this.spriteSize.x * this.scale.x * 0.5f ), ( this.spriteSize.y * this.scale.y )) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * this.scale.x * 0.5f ), (0.0f)) * this._pixelPerWorldUnit,
                new Vector3(( this.spriteSize.x * this.scale.x * 0.5f ), ( this.spriteSize.y * this.scale.y )) * this._pixelPerWorldUnit
			};
		}
		else {
			// Every other orientation, MiddleRight included, puts the right edge at x = 0 and
			// centers the quad vertically.
			this._mesh.vertices = new Vector3[] {
                new Vector3(( -this.spriteSize.x * this.scale.x ), ( -this.spriteSize.y * this.scale.y * 0.5f )) * this._pixelPerWorldUnit,
                new Vector3(( -this.spriteSize.x * this.scale.x ), ( this.spriteSize.y * this.scale.y * 0.5f )) * this._pixelPerWorldUnit,
                new Vector3((0.0f), ( -this.spriteSize.y * this.scale.y * 0.5f )) * this._pixelPerWorldUnit,
                new Vector3((0.0f ), ( this.spriteSize.y * this.scale.y * 0.5f )) * this._pixelPerWorldUnit
			};
		}

		this._mesh.triangles = new int[] {
			0, 1, 3,
			0, 3, 2,
		};

		// The corner order matches the vertices, and v is flipped because atlas y grows downward.
		this._mesh.uv = new Vector2[] {
			new Vector2( 1.0f / this._texWidth * this.spriteTopLeft.x,										1.0f - 1.0f / this._texHeight * ( this.spriteTopLeft.y + this.spriteSize.y ) ),
			new Vector2( 1.0f / this._texWidth * this.spriteTopLeft.x,										1.0f - 1.0f / this._texHeight * ( this.spriteTopLeft.y ) ),
			new Vector2( 1.0f / this._texWidth * ( this.spriteTopLeft.x + this.spriteSize.x ),				1.0f - 1.0f / this._texHeight * ( this.spriteTopLeft.y + this.spriteSize.y ) ),
			new Vector2( 1.0f / this._texWidth * ( this.spriteTopLeft.x + this.spriteSize.x ),				1.0f - 1.0f / this._texHeight * ( this.spriteTopLeft.y ) )
		};

		// A new array replaces the placeholder, so MyColor then edits the array this mesh uses.
		this._myColors = new Color[]{ this.color, this.color, this.color, this.color };
		this._mesh.colors = this._myColors;

		this._mesh.Optimize();
		this._mesh.RecalculateNormals();
		this._mesh.RecalculateBounds();
		this._mf.sharedMesh = this._mesh;
	}

	public Color MyColor{
		set{// 그냥 바로 바꿈
			for ( int i = 0; i < 4; i++ ) {
				this._myColors[i] = value;
			}
			// The array must be assigned back, because editing it alone leaves the mesh unchanged.
			this._mesh.colors = this._myColors;
		}
	}

	public override string SpriteName {
		set{
			this.spriteName = value;
			this.Awake();
		}
	}
	
	public float Alpha {
		get {
			// Returns the last MyColor alpha, or color's alpha after a rebuild.
			return this._myColors[0].a;
		}
	}

	public override void Refresh() {
		this.Awake();
	}

	public Vector2 Scale {
		set {
			this.scale = value;
			this.Awake();
		}
	}
}
