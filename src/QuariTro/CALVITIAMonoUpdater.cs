/*
 * Calls UpdateTick, FixedUpdateTick and LateUpdateTick on registered behaviours from its own Unity
 * Update, FixedUpdate and LateUpdate. Registration is queued and drained at the start of
 * FixedUpdate, where reflection checks which tick methods the runtime type overrides and places
 * the behaviour only in those lists. Each list is an array paired with a bool array marking
 * occupied slots; removal nulls a slot and marks it false. The arrays double when full and halve
 * with compaction when under half used, never dropping below the default size.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

namespace QuariTro
{
	public class CALVITIAMonoUpdater : SingletonMono<CALVITIAMonoUpdater>
	{
		private const int DEFAULT_ARRAY_SIZE = 16;

		public CALVITIAMonoBehaviour[] updateInheritedBehaviours = new CALVITIAMonoBehaviour[DEFAULT_ARRAY_SIZE];
		CALVITIAMonoBehaviour[] fixedUpdateInheritedBehaviours = new CALVITIAMonoBehaviour[DEFAULT_ARRAY_SIZE];
		CALVITIAMonoBehaviour[] lateUpdateInheritedBehaviours = new CALVITIAMonoBehaviour[DEFAULT_ARRAY_SIZE];

		public bool[] updateInheritedBehavioursExistCheck = new bool[DEFAULT_ARRAY_SIZE];
		bool[] fixedUpdateInheritedBehavioursExistCheck = new bool[DEFAULT_ARRAY_SIZE];
		bool[] lateUpdateInheritedBehavioursExistCheck = new bool[DEFAULT_ARRAY_SIZE];

		Queue<CALVITIAMonoBehaviour> addingBehaviourQueue = new Queue<CALVITIAMonoBehaviour>();

		public void AddBehaviour(CALVITIAMonoBehaviour behaviour)
		{
			addingBehaviourQueue.Enqueue(behaviour);
		}

		public void RemoveBehaviour(CALVITIAMonoBehaviour behaviour)
		{
			// The search covers all three lists because a behaviour may sit in any of them;
			// IndexOf finds its first slot.
			if (Array.Exists(updateInheritedBehaviours, x => x == behaviour))
			{
				var index = Array.IndexOf(updateInheritedBehaviours, behaviour);
				updateInheritedBehaviours[index] = null;
				updateInheritedBehavioursExistCheck[index] = false;
			}

			if (Array.Exists(fixedUpdateInheritedBehaviours, x => x == behaviour))
			{
				var index = Array.IndexOf(fixedUpdateInheritedBehaviours, behaviour);
				fixedUpdateInheritedBehaviours[index] = null;
				fixedUpdateInheritedBehavioursExistCheck[index] = false;
			}

			if (Array.Exists(lateUpdateInheritedBehaviours, x => x == behaviour))
			{
				var index = Array.IndexOf(lateUpdateInheritedBehaviours, behaviour);
				lateUpdateInheritedBehaviours[index] = null;
				lateUpdateInheritedBehavioursExistCheck[index] = false;
			}

			// Dropping it from the pending queue means a behaviour destroyed before the next
			// FixedUpdate is never added to any list.
			if (addingBehaviourQueue.Contains(behaviour))
				addingBehaviourQueue = new Queue<CALVITIAMonoBehaviour>(Array.FindAll(addingBehaviourQueue.ToArray(), x => x != behaviour));

			Debug.Log(behaviour.name + " removed!");
		}

		private void AddToArray(ref CALVITIAMonoBehaviour[] arr, ref bool[] existCheckArr, CALVITIAMonoBehaviour behaviour)
		{
			// 비어있는 인덱스 서치
			var emptyIndex = -1;
			var totalSize = existCheckArr.Length;
			var eixstBehaviourCount = 0;
			// One pass finds the lowest free slot and counts occupied ones.
			for (var j = 0; j < totalSize; ++j)
			{
				if (false == existCheckArr[j])
				{
					if (-1 == emptyIndex)
						emptyIndex = j;
					continue;
				}
				++eixstBehaviourCount;
			}

			if (emptyIndex == -1)
			{
				// Example: 16 slots all occupied gives emptyIndex -1, so both arrays grow to 32
				// and the behaviour goes into slot 16.
				Array.Resize(ref arr, totalSize * 2);
				Array.Resize(ref existCheckArr, totalSize * 2);

				emptyIndex = totalSize;
			}
			else if (totalSize > DEFAULT_ARRAY_SIZE && eixstBehaviourCount < totalSize / 2)
			{
				// Example: 32 slots with 10 occupied and at least one free: the 10 are packed into
				// slots 0 to 9 of new 16-slot arrays and the behaviour goes into slot 10; slot
				// positions change, which RemoveBehaviour tolerates because it searches by
				// reference.
				var temp = arr;
				arr = new CALVITIAMonoBehaviour[totalSize / 2];
				var existTemp = existCheckArr;
				existCheckArr = new bool[totalSize / 2];

				emptyIndex = 0;
				for (var j = 0; j < totalSize; ++j)
				{
					if (false == existTemp[j])
						continue;
					arr[emptyIndex] = temp[j];
					existCheckArr[emptyIndex] = existTemp[j];
					++emptyIndex;
				}
			}

			arr[emptyIndex] = behaviour;
			existCheckArr[emptyIndex] = true;
		}

		private void FixedUpdate()
		{
			// Draining before ticking lets a newly added behaviour get its first FixedUpdateTick
			// in this same call; it gets no UpdateTick or LateUpdateTick before this runs.
			while (addingBehaviourQueue.Count > 0)
			{
				var behaviour = addingBehaviourQueue.Dequeue();

				var type = behaviour.GetType();
				var method = type.GetMethod("UpdateTick");
				// GetMethod returns the most derived public override, so a DeclaringType other
				// than the base class means some subclass overrides the tick method.
				if (method.DeclaringType != typeof(CALVITIAMonoBehaviour))
				{
					AddToArray(ref updateInheritedBehaviours, ref updateInheritedBehavioursExistCheck, behaviour);
				}
				method = type.GetMethod("FixedUpdateTick");
				if (method.DeclaringType != typeof(CALVITIAMonoBehaviour))
				{
					AddToArray(ref fixedUpdateInheritedBehaviours, ref fixedUpdateInheritedBehavioursExistCheck, behaviour);
				}
				method = type.GetMethod("LateUpdateTick");
				if (method.DeclaringType != typeof(CALVITIAMonoBehaviour))
				{
					AddToArray(ref lateUpdateInheritedBehaviours, ref lateUpdateInheritedBehavioursExistCheck, behaviour);
				}
			}

			for (int i = 0, count = fixedUpdateInheritedBehaviours.Length; i < count; ++i)
			{
				if (false == fixedUpdateInheritedBehavioursExistCheck[i])
					continue;

				// Inactive or disabled behaviours are skipped but stay registered.
				if (false == fixedUpdateInheritedBehaviours[i].isActiveAndEnabled)
					continue;

				fixedUpdateInheritedBehaviours[i].FixedUpdateTick();
			}
		}

		private void Update()
		{
			// The names of all behaviours ticked this frame are joined with commas and logged once
			// per frame.
			var sb = new StringBuilder();
			for (int i = 0, count = updateInheritedBehaviours.Length; i < count; ++i)
			{
				if (false == updateInheritedBehavioursExistCheck[i])
					continue;

				if (false == updateInheritedBehaviours[i].isActiveAndEnabled)
					continue;

				updateInheritedBehaviours[i].UpdateTick();
				sb.Append(updateInheritedBehaviours[i].name);
				sb.Append(",");
			}
			Debug.Log(sb.ToString());
		}

		private void LateUpdate()
		{
			for (int i = 0, count = lateUpdateInheritedBehaviours.Length; i < count; ++i)
			{
				if (false == lateUpdateInheritedBehavioursExistCheck[i])
					continue;

				if (false == lateUpdateInheritedBehaviours[i].isActiveAndEnabled)
					continue;

				lateUpdateInheritedBehaviours[i].LateUpdateTick();
			}
		}
	}
}
