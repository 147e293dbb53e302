// Part of the engine stand-in for Unity (UnityEngine.RaycastHit).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}
}
