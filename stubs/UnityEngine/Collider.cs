// Part of the engine stand-in for Unity (UnityEngine.Collider): the shape that physics queries and contacts test.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World-space box around the shape
		public abstract Bounds bounds { get; }

		// The nearest point of the shape to p (p itself when inside)
		internal abstract Vector3 ClosestPoint(Vector3 p);

		// A sphere of the radius moving from origin along the unit dir first touches the shape at t (> 0);
		// false when it misses or already touches at the start (Unity does not report those)
		internal abstract bool Cast(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal);

		// Half the shape's thinnest width, which bounds how far it may move in one physics sub-step
		internal abstract float thickness { get; }

		internal bool live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		// The rigidbody on this object or the nearest parent
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal Vector3 WorldCenter(Vector3 center)
		{
			Transform t = transform;
			return t.position + t.rotation * Vector3.Scale(center, t.lossyScale);
		}
	}
}
