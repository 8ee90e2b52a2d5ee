// Stand-in for Unity's Camera (UnityEngine): nothing is drawn; an orthographic camera looking
// along +z (its rotation is not applied) maps screen pixels to world points over its viewport rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		public float orthographicSize { get; set; } = 5f;

		// Normalized viewport rect on the screen.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }

		// The first enabled camera tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).isActiveAndEnabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / (rect.height * Screen.height); } }
		float CenterX { get { return (rect.x + rect.width * 0.5f) * Screen.width; } }
		float CenterY { get { return (rect.y + rect.height * 0.5f) * Screen.height; } }

		// z of the result is the camera's z plus the given distance.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(cam.x + (position.x - CenterX) * u, cam.y + (position.y - CenterY) * u, cam.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(CenterX + (position.x - cam.x) / u, CenterY + (position.y - cam.y) / u, position.z - cam.z);
		}

		// Starts on the near clip plane and points along the view.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
		}
	}
}
