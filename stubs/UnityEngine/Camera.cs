// Part of the engine stand-in for Unity (UnityEngine.Camera): renders nothing; maps screen points (Screen.width x Screen.height)
// to the world through the camera's position and rotation, orthographic or perspective.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		public bool isOrthoGraphic
		{
			get { return orthographic; }
			set { orthographic = value; }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The enabled cameras of active objects, the one made last first (the camera of the scene loaded last, as
		// SceneCameraKeeper and SceneFadeTranstion expect).
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.gameObject.activeInHierarchy)
						cameras.Insert(0, camera);
				}
				return cameras.ToArray();
			}
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras)
				{
					if (camera.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		// Half the view's height at a distance in front of the camera.
		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfHeight * aspect, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f * Screen.width, (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
		}

		// From the near plane, along the view (orthographic) or away from the eye (perspective).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
		}

		// Whether bounds lie at least partly inside the view.
		internal bool Sees(Bounds bounds)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (bounds.center - transform.position);
			float extent = bounds.extents.magnitude;
			if (local.z + extent < nearClipPlane || local.z - extent > farClipPlane)
				return false;
			float halfHeight = HalfHeight(Mathf.Max(local.z, nearClipPlane));
			return Mathf.Abs(local.x) - extent <= halfHeight * aspect && Mathf.Abs(local.y) - extent <= halfHeight;
		}
	}
}
