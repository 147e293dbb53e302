// Part of the engine stand-in for Unity (UnityEngine.ParticleEmitter): keeps the emit switch, shows no particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}
}
