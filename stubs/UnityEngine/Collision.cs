// Part of the engine stand-in for Unity (UnityEngine.Collision, UnityEngine.ContactPoint): what OnCollisionEnter receives.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		// the other collider
		public Collider collider;
		public ContactPoint[] contacts;

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
