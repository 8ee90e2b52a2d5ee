// Stand-in for Unity's Coroutine (UnityEngine) and the engine's coroutine and Invoke scheduler:
// an IEnumerator run by its MonoBehaviour, resumed by UnityPlayer's loop after what it yields
// (null: next frame; WaitForSeconds: scaled time; WaitForFixedUpdate; WaitForEndOfFrame; a nested
// IEnumerator or Coroutine; WWW, AsyncOperation, CustomYieldInstruction: until done).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitOn;          // Coroutine, CustomYieldInstruction or AsyncOperation
		internal int readyFrame;         // null / WaitForSeconds: not before this frame
		internal float waitUntil;        // WaitForSeconds: Time.time to reach
		internal int phase;              // CoroutineRunner.Update, Fixed, EndOfFrame
		internal int fixedStamp;

		internal Coroutine() { }
	}

	internal static class CoroutineRunner
	{
		internal const int Update = 0, Fixed = 1, EndOfFrame = 2;

		static readonly List<Coroutine> running = new List<Coroutine>();

		struct PendingInvoke
		{
			public MonoBehaviour owner;
			public MethodInfo method;
			public float time;
		}

		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Step(c);
			return c;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			running.Remove(c);
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return; // stopped from inside
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.waitOn = null;
				c.phase = Update;
				c.waitUntil = 0f;
				c.readyFrame = UnityPlayer.frameIndex + 1;
				if (y is WaitForSeconds ws)
				{
					c.waitUntil = Time.time + ws.seconds;
					return;
				}
				if (y is WaitForFixedUpdate)
				{
					c.phase = Fixed;
					c.fixedStamp = UnityPlayer.fixedIndex;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					c.phase = EndOfFrame;
					c.readyFrame = UnityPlayer.frameIndex;
					return;
				}
				if (y is Coroutine other)
				{
					if (other.done) continue;
					c.waitOn = other;
					c.readyFrame = 0;
					return;
				}
				if (y is WWW || y is AsyncOperation)
				{
					// a request or engine operation: at least until the next frame, then until done
					c.waitOn = y;
					return;
				}
				if (y is CustomYieldInstruction cy)
				{
					if (!cy.keepWaiting) continue;
					c.waitOn = cy;
					c.readyFrame = 0;
					return;
				}
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				return; // null or anything else: next frame
			}
		}

		static bool Ready(Coroutine c)
		{
			if (UnityPlayer.frameIndex < c.readyFrame) return false;
			if (c.waitOn is Coroutine other) return other.done;
			if (c.waitOn is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (c.waitOn is AsyncOperation op) return op.isDone;
			return Time.time >= c.waitUntil;
		}

		internal static void Resume(int phase)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.phase != phase) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready = phase == Fixed ? UnityPlayer.fixedIndex > c.fixedStamp : Ready(c);
				if (ready) Step(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine c)
		{
			if (!ReferenceEquals(c, null) && ReferenceEquals(c.owner, owner)) Finish(c);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner) && c.methodName == methodName) Finish(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner)) Finish(c);
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			MethodInfo m = ScriptMessages.Find(owner.GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			invokes.Add(new PendingInvoke { owner = owner, method = m, time = Time.time + time });
		}

		// Runs the Invoke calls that are due (a destroyed owner's are dropped).
		internal static void RunInvokes()
		{
			List<PendingInvoke> due = new List<PendingInvoke>();
			for (int i = 0; i < invokes.Count; i++)
			{
				if (invokes[i].owner.destroyed) { invokes.RemoveAt(i--); continue; }
				if (invokes[i].time <= Time.time) { due.Add(invokes[i]); invokes.RemoveAt(i--); }
			}
			foreach (PendingInvoke p in due)
				if (!p.owner.destroyed) ScriptMessages.Call(p.owner, p.method, null);
		}

		internal static void Reset()
		{
			foreach (Coroutine c in running) { c.done = true; c.stack.Clear(); }
			running.Clear();
			invokes.Clear();
		}
	}
}
