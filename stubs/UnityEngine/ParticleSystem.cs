// Stand-in for Unity's ParticleSystem (UnityEngine): it emits nothing, so it never has live
// particles and simulating it does nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool IsAlive(bool withChildren) { return false; }

		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
