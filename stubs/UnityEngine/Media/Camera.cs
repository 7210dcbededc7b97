// Stand-in for Unity's Camera: no drawing, but real viewport, screen and world conversions through a perspective or orthographic projection.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float aspectOverride;

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		Vector2 TargetSize()
		{
			if (targetTexture != null) return new Vector2(targetTexture.width, targetTexture.height);
			return new Vector2(Screen.width, Screen.height);
		}

		public Rect pixelRect
		{
			get
			{
				Vector2 full = TargetSize();
				float x0 = Mathf.Clamp01(rect.xMin), y0 = Mathf.Clamp01(rect.yMin), x1 = Mathf.Clamp01(rect.xMax), y1 = Mathf.Clamp01(rect.yMax);
				return new Rect(x0 * full.x, y0 * full.y, (x1 - x0) * full.x, (y1 - y0) * full.y);
			}
			set
			{
				Vector2 full = TargetSize();
				if (full.x > 0f && full.y > 0f) rect = new Rect(value.x / full.x, value.y / full.y, value.width / full.x, value.height / full.y);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect
		{
			get
			{
				if (aspectOverride > 0f) return aspectOverride;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			// Any value above zero holds; setting zero or less gives back pixelRect's width over
			// its height (1 when that height is 0), whereas Unity keeps a set aspect until
			// ResetAspect, which this stub lacks.
			set { aspectOverride = value; }
		}

		// Camera space: x right, y up, z forward (distance in front of the camera), scale ignored.
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToCamera(position);
			float z = Mathf.Abs(l.z) < 1e-6f ? (l.z < 0f ? -1e-6f : 1e-6f) : l.z;
			float halfH = HalfHeightAt(orthographic ? 1f : z), halfW = halfH * aspect;
			return new Vector3(l.x / halfW * 0.5f + 0.5f, l.y / halfH * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeightAt(position.z), halfW = halfH * aspect;
			return FromCamera(new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
	}
}
