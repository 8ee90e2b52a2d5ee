// Stand-in for Unity's rendering classes (UnityEngine, UnityEngine.Rendering): Renderer,
// MeshRenderer, SpriteRenderer, Material, Shader, Texture, Texture2D and the shadow/reflection
// probe settings. Nothing is drawn; they keep the values set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Only Off and On exist in this stub; Unity's enum also has TwoSided and ShadowsOnly.
	/// </summary>
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
	}

	/// <summary>
	/// Only Off and BlendProbes exist in this stub; Unity's enum also has BlendProbesAndSkybox and
	/// Simple.
	/// </summary>
	public enum ReflectionProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
	}
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		bool _instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0) _materials = new Material[1];
				_materials[0] = value;
				_instanced = false;
			}
		}

		// The renderer's own copy of its first material, made on first use, as in Unity.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (!_instanced && shared != null)
				{
					_materials[0] = new Material(shared);
					_materials[0].name = shared.name + " (Instance)";
					_instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; _instanced = true; }
		}
	}

	public class MeshRenderer : Renderer
	{
		public bool motionVectors { get; set; } = true;
	}

	public class SpriteRenderer : Renderer { }

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			renderQueue = source.renderQueue;
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		// The queue of an ordinary opaque shader unless set.
		public int renderQueue { get; set; } = 2000;

		public Texture mainTexture
		{
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// Pixels are kept (blank, transparent black, until set); EncodeToPNG writes them as a real PNG.
	public class Texture2D : Texture
	{
		readonly Color32[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public byte[] EncodeToPNG()
		{
			// Rows run top to bottom in a PNG and bottom to top in a texture; each row starts with
			// filter type 0.
			byte[] raw = new byte[height * (1 + width * 4)];
			int k = 0;
			for (int row = height - 1; row >= 0; row--)
			{
				raw[k++] = 0;
				for (int col = 0; col < width; col++)
				{
					Color32 c = pixels[row * width + col];
					raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width);
			BigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8;  // bits per channel
			ihdr[9] = 6;  // RGBA
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			BigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 8, data.Length);
			BigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
			s.Write(chunk, 0, chunk.Length);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static uint Crc32(byte[] b, int start, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++)
			{
				crc ^= b[i];
				for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
