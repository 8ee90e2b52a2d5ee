// Stand-in for Unity's AsyncOperation (UnityEngine): done when the engine finishes the work
// (scene switch, unloading); a coroutine yielding it waits until then.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
