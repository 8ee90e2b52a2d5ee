using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
namespace CielaSpike {
	/// <summary>
	/// Details for the Ninja Jump
	/// </summary>
	public static class Ninja {
		/// <summary>
		/// Use with yield JumpToUnityAsync in order to get back to the main thread after
		/// doing something in a Thread
		/// </summary>
		public static readonly object JumpToUnity;
		/// <summary>
		/// Use with yield JumpBackAsync in order to return to the original thread after
		/// doing something in the main Thread
		/// </summary>
		public static readonly object JumpBack;
		/// <summary>
		/// Each marker is a distinct new object, so a yielded value can be matched against them by
		/// reference alone.
		/// </summary>
		static Ninja() {
			JumpToUnity = new object();
			JumpBack = new object();
		}
	}
	/// <summary>
	/// Provides methods in order to start coroutines asynchronously
	/// </summary>
	public static class ThreadNinjaMonoBehaviourExtensions {
		/// <summary>
		/// Starts a coroutine with a Task instance in order to see its status and result
		/// </summary>
		/// <param name="behaviour">The MonoBehaviour instance that will run this coroutine</param>
		/// <param name="routine">The routine to run as a coroutine</param>
		/// <param name="task">A Task instance that will keep the state of the running coroutine</param>
		/// <returns>The Coroutine instance running this method as a coroutine</returns>
		static public Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task) {
			// Unity steps the Task instead of the routine itself; the caller holds the same Task
			// through the out parameter to read its state and result.
			task = new Task(routine);
			return behaviour.StartCoroutine(task);
		}
		/// <summary>
		/// Starts a coroutine
		/// </summary>
		/// <param name="behaviour">The MonoBehaviour instance that will this run this coroutine</param>
		/// <param name="routine">The routine to run in the coroutine</param>
		/// <returns>The Coroutine instance running this method as a coroutine</returns>
		static public Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine) {
			// The Task is dropped here, so callers of this overload cannot observe the routine's
			// state or result.
			Task task;
			return StartCoroutineAsync(behaviour, routine, out task);
		}
	}
}
