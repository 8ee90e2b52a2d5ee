// Stand-in for Thread Ninja's Task (CielaSpike), the piece missing beside src/CielaSpike: an
// IEnumerator that a coroutine steps, which runs the wrapped routine in the background (on a
// thread-pool thread) from the start, and on the Unity main thread's frames after the routine
// yields Ninja.JumpToUnity, until it yields Ninja.JumpBack. Other values yielded in the
// background are passed over; values yielded on the main thread are handed to the coroutine
// (so WaitForSeconds and the like work there).
using System;
using System.Collections;
using System.Threading;

namespace CielaSpike
{
	public class Task : IEnumerator
	{
		readonly IEnumerator routine;
		volatile bool inBackground = true;
		volatile bool backgroundBusy;
		object current;

		public Task(IEnumerator routine)
		{
			this.routine = routine;
		}

		public TaskState State { get; private set; }

		public Exception Exception { get; private set; }

		public object Current
		{
			get { return current; }
		}

		public void Cancel()
		{
			if (State == TaskState.Init || State == TaskState.Running)
				State = TaskState.Cancelled;
		}

		public bool MoveNext()
		{
			current = null;
			if (State == TaskState.Init)
				State = TaskState.Running;
			if (backgroundBusy)
				return true;
			if (State != TaskState.Running)
				return false;

			if (inBackground)
			{
				backgroundBusy = true;
				ThreadPool.QueueUserWorkItem(_ => RunInBackground());
				return true;
			}

			if (!Step())
				return State == TaskState.Running;
			if (routine.Current == Ninja.JumpBack)
				inBackground = true;
			else if (routine.Current != Ninja.JumpToUnity)
				current = routine.Current;
			return true;
		}

		// Steps the routine on a pool thread until it asks for the main thread or ends.
		void RunInBackground()
		{
			while (State == TaskState.Running)
			{
				if (!Step())
					break;
				if (routine.Current == Ninja.JumpToUnity)
				{
					inBackground = false;
					break;
				}
			}
			backgroundBusy = false;
		}

		// One step of the routine; false when it ended, threw or was cancelled.
		bool Step()
		{
			if (State != TaskState.Running)
				return false;
			try
			{
				if (routine.MoveNext())
					return true;
				State = TaskState.Done;
			}
			catch (Exception ex)
			{
				Exception = ex;
				State = TaskState.Error;
			}
			return false;
		}

		public void Reset()
		{
		}
	}
}
