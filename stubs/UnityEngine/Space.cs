// Stand-in for Unity's Space (UnityEngine): whether a Transform moves relative to the world or to
// itself.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}
}
