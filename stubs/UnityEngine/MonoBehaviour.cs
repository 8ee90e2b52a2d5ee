// Stand-in for Unity's MonoBehaviour (UnityEngine): a script component. Its messages (Awake,
// OnEnable, Start, Update, ...) are found by reflection and sent by UnityPlayer's loop; it runs
// coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken { get; set; }
		internal bool started { get; set; }
		internal bool onEnabled { get; set; }

		internal override void EnabledChanged()
		{
			if (go == null || destroyed || !awoken || !go.activeInHierarchy) return;
			if (enabled) UnityPlayer.SendEnable(this);
			else UnityPlayer.SendDisable(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CoroutineRunner.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = ScriptMessages.CallRoutine(this, methodName, value);
			if (routine == null) return null;
			return CoroutineRunner.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineRunner.Stop(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineRunner.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			CoroutineRunner.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			CoroutineRunner.Invoke(this, methodName, time);
		}
	}
}
