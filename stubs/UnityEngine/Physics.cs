// Stand-in for Unity's physics (UnityEngine): colliders keep their settings; 3D ray casts hit
// nothing; Physics2D.OverlapPoint tests the point against the enabled box colliders of active
// objects (position and scale of their transforms, rotation not applied).
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public float distance { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class MeshCollider : Collider { }

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	// Never hit by OverlapPoint in the stand-in.
	public class CircleCollider2D : Collider2D { }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}

	public static class Physics2D
	{
		const int IgnoreRaycastLayer = 2;

		// Of the colliders containing the point, the one with the lowest z, as in Unity.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			float bestZ = 0f;
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider2D)))
			{
				BoxCollider2D box = (BoxCollider2D)o;
				if (!box.isActiveAndEnabled || box.gameObject.layer == IgnoreRaycastLayer) continue;
				Vector3 pos = box.transform.position;
				Vector3 scale = box.transform.lossyScale;
				float cx = pos.x + box.offset.x * scale.x, cy = pos.y + box.offset.y * scale.y;
				float hw = System.Math.Abs(box.size.x * scale.x) * 0.5f, hh = System.Math.Abs(box.size.y * scale.y) * 0.5f;
				if (point.x < cx - hw || point.x > cx + hw || point.y < cy - hh || point.y > cy + hh) continue;
				if (best == null || pos.z < bestZ) { best = box; bestZ = pos.z; }
			}
			return best;
		}
	}
}
