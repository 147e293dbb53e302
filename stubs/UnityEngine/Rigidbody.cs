// Part of the engine stand-in for Unity (UnityEngine.Rigidbody): moved by Physics.Simulate each frame.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		public float mass = 1f;

		internal Vector3 force;

		// ForceMode.Force: the force acts over the next physics step
		public void AddForce(Vector3 force) { this.force += force; }
	}
}
