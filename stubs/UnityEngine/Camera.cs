// Stand-in for the engine's Camera: orthographic (and perspective) mapping between screen and world; draws nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fov = 60f;
		public float near = 0.3f;
		public float far = 1000f;
		public RenderTexture targetTexture;
		float? fixedAspect;

		public bool isOrthoGraphic { get { return orthographic; } }

		public float aspect { get { return fixedAspect ?? (float)Screen.width / Screen.height; } set { fixedAspect = value; } }

		/// <summary>
		/// This is always the full screen, unlike Unity, where the camera's viewport rect can make
		/// it smaller.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				// When no enabled camera is tagged MainCamera, this returns the first enabled
				// camera, unlike Unity, which returns null.
				Camera first = null;
				foreach (GameObject go in Engine.AllObjects())
				{
					if (!go.active) continue;
					Camera c = go.GetComponent<Camera>();
					if (c == null || !c.enabled) continue;
					if (go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(0.5f * fov * Mathf.Deg2Rad); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			Vector3 local = new Vector3((p.x / pixelWidth * 2f - 1f) * h * aspect, (p.y / pixelHeight * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (local.y / h + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 forward = transform.rotation * Vector3.forward;
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, near)), forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
		}

		// Nothing is drawn.
		public void Render() { }

		public void CopyFrom(Camera other)
		{
			orthographic = other.orthographic; orthographicSize = other.orthographicSize; fov = other.fov;
			near = other.near; far = other.far; targetTexture = other.targetTexture; fixedAspect = other.fixedAspect;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}
	}
}
