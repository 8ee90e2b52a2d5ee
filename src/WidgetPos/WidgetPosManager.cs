/*
 * Places UI objects that share a parent path so they do not overlap, using a static registry of
 * the objects shown under each path. Showing an object asks GetPos for a spot: it starts from the
 * requested local position and moves right past any registered object whose box overlaps. Hiding
 * an object removes it from the registry. Clear drops the whole registry, for example when the
 * scene changes.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace WidgetPos
{
	public class WidgetPosManager
	{
		private static Dictionary<string, List<GameObject>> _path_obj;
		private static float INTERVAL_POS = 5f;

		public static void Clear()
		{
			_path_obj = null;
		}

		public static void SetActive(bool isActive, string path, GameObject newObj, Vector2 localPos = default(Vector2))
		{
			if (isActive)
			{
				var pos = GetPos(path, newObj, localPos);
				newObj.transform.localPosition = pos;
				newObj.SetActive(true);
			}
			else
			{
				ReleasePos(path, newObj);
				newObj.SetActive(false);
			}
		}

		/// <summary>
		/// Joins ancestor names only, without the object's own name: an object under A/B gives
		/// "A/B", and a root object gives an empty string.
		/// </summary>
		public static string GetPath(GameObject obj)
		{
			StringBuilder path = new StringBuilder();

			Transform t = obj.transform;
			while (t.parent != null)
			{
				path.Insert(0, "/" + t.parent.name);
				t = t.parent;
			}

			if (path.Length > 0 && path[0] == '/')
				path = path.Remove(0, 1);

			return path.ToString();
		}

		private static void ReleasePos(string path, GameObject newObj)
		{
			if (_path_obj == null)
			{
				_path_obj = new Dictionary<string, List<GameObject>>();
			}

			List<GameObject> objs;
			if (!_path_obj.TryGetValue(path, out objs))
			{
				return;
			}

			objs.Remove(newObj);
			_path_obj[path] = objs;
		}

		private static Vector2 GetPos(string path, GameObject newObj, Vector2 localPos)
		{
			if (_path_obj == null)
			{
				_path_obj = new Dictionary<string, List<GameObject>>();
			}

			List<GameObject> objs;
			if (!_path_obj.TryGetValue(path, out objs))
			{
				// The first object at a path always keeps its requested position.
				_path_obj.Add(path, new List<GameObject>(new [] {newObj}));
				return localPos;
			}

			Vector2 newObjPos = localPos;
			Vector2 newObjSize = GetSize(newObj);
			Rect newObjSizePos = new Rect(newObjPos - newObjSize * 0.5f, newObjSize);

			for (int i = 0; i < objs.Count; ++i)
			{
				GameObject obj = objs[i];

				Vector2 posed = obj.transform.localPosition;
				Vector2 size = GetSize(obj);
				Rect sizePos = new Rect(posed - size * 0.5f, size);

				// Edges that only touch still count as overlapping.
				if(newObjSizePos.xMin <= sizePos.xMax && newObjSizePos.xMax >= sizePos.xMin &&
					newObjSizePos.yMax >= sizePos.yMin && newObjSizePos.yMin <= sizePos.yMax)
				{
					// Moves just past the blocker with a 5-unit gap and rescans from the first
					// object. An existing object at x 0 and 100 wide, with a new object 60 wide,
					// gives 0 + 50 + 30 + 5 = 85.
					return GetPos(path, newObj, new Vector2(posed.x + size.x * 0.5f + newObjSize.x * 0.5f + INTERVAL_POS, localPos.y));
				}
			}

			_path_obj[path].Add(newObj);
			return localPos;
		}

		/// <summary>
		/// Takes the widest and tallest child widgets separately, ignoring their offsets: sizes
		/// 100x20 and 40x80 give 100x80. With no widgets, the size is zero.
		/// </summary>
		private static Vector2 GetSize(GameObject obj)
		{
			Vector2 result = Vector2.zero;
			UIWidget[] w = obj.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in w)
			{
				if (widget.localSize.x > result.x)
				{
					result.x = widget.localSize.x;
				}

				if (widget.localSize.y > result.y)
				{
					result.y = widget.localSize.y;
				}
			}

			return result;
		}
	}
}
