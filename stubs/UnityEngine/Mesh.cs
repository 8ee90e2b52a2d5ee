// Stand-in for Unity's Mesh, MeshFilter and CombineInstance (UnityEngine): meshes keep their
// vertex data (copies in and out, as in Unity) and can be combined; nothing is drawn, so bounds,
// normals and optimisation are not computed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		int[] _triangles = new int[0];
		Color[] _colors = new Color[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name;
			_vertices = source._vertices;
			_uv = source._uv;
			_triangles = source._triangles;
			_colors = source._colors;
		}

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }

		public Color32[] colors32
		{
			get
			{
				Color32[] c = new Color32[_colors.Length];
				for (int i = 0; i < c.Length; i++) c[i] = _colors[i];
				return c;
			}
			set
			{
				_colors = new Color[value.Length];
				for (int i = 0; i < value.Length; i++) _colors[i] = value[i];
			}
		}

		public int vertexCount { get { return _vertices.Length; } }

		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Optimize() { }

		// Replaces this mesh with the given meshes, each moved by its matrix, one after another.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			List<Color> cols = new List<Color>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh._vertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				uvs.AddRange(ci.mesh._uv);
				cols.AddRange(ci.mesh._colors);
				foreach (int t in ci.mesh._triangles) tris.Add(start + t);
			}
			_vertices = v.ToArray();
			_uv = uvs.ToArray();
			_triangles = tris.ToArray();
			_colors = cols.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		bool _own;
		Mesh _mesh;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _own = false; } }

		// The filter's own mesh: a new one if none is set, else a copy of the shared one made on
		// first use, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (_mesh == null) { _mesh = new Mesh(); _own = true; }
				else if (!_own) { _mesh = new Mesh(_mesh) { name = _mesh.name + " Instance" }; _own = true; }
				return _mesh;
			}
			set { _mesh = value; _own = true; }
		}
	}
}
