// Stand-in for Unity's Transform (UnityEngine): the object tree with local and world position,
// scale and kept rotation angles; finds children by name or path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		Vector3 _localPosition;
		Vector3 _localScale = new Vector3(1f, 1f, 1f);
		Vector3 _localEuler;

		internal Transform() { }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			for (Transform t = p; t != null; t = t._parent)
				if (ReferenceEquals(t, this)) return; // would make a loop
			Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
			bool was = gameObject.activeInHierarchy;
			if (was) UnityPlayer.DeactivateTreeIfBecomesInactive(gameObject, p);
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				eulerAngles = euler;
				Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!was && gameObject.activeInHierarchy) UnityPlayer.ActivateTree(gameObject);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localEuler; } set { _localEuler = value; } }

		public Vector3 position
		{
			get
			{
				if (_parent == null) return _localPosition;
				Vector3 pp = _parent.position, ps = _parent.lossyScale;
				// Parent rotation is ignored here, and each local axis is only scaled and offset;
				// Unity also rotates the offset by the parent's rotation.
				return new Vector3(pp.x + ps.x * _localPosition.x, pp.y + ps.y * _localPosition.y, pp.z + ps.z * _localPosition.z);
			}
			set
			{
				if (_parent == null) { _localPosition = value; return; }
				Vector3 pp = _parent.position, ps = _parent.lossyScale;
				_localPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				if (_parent == null) return _localScale;
				Vector3 ps = _parent.lossyScale;
				return new Vector3(ps.x * _localScale.x, ps.y * _localScale.y, ps.z * _localScale.z);
			}
		}

		public Vector3 eulerAngles
		{
			// The parent's and own angles are simply added; Unity composes rotations as
			// quaternions and gives angles in 0..360.
			get { return _parent == null ? _localEuler : _parent.eulerAngles + _localEuler; }
			set { _localEuler = _parent == null ? value : value - _parent.eulerAngles; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				// scale and translation (the kept angles are not applied)
				Vector3 p = position, s = lossyScale;
				Matrix4x4 m = new Matrix4x4();
				m.m00 = s.x; m.m11 = s.y; m.m22 = s.z; m.m33 = 1f;
				m.m03 = p.x; m.m13 = p.y; m.m23 = p.z;
				return m;
			}
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			// relativeTo is ignored, so Space.World adds to the local angles as Space.Self does,
			// unlike Unity.
			_localEuler = _localEuler + eulers;
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the list here, where
			// Unity throws UnityException.
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
