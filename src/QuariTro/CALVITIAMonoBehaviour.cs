/*
 * Base component that enqueues itself with the CALVITIAMonoUpdater singleton in Awake and removes
 * itself in OnDestroy; subclasses override the empty tick methods they want called.
 */
using UnityEngine;

namespace QuariTro
{
	public class CALVITIAMonoBehaviour: MonoBehaviour
	{ 
		public int ExecutionOrder { get; set; }

		public virtual void Awake()
		{
			SingletonMono<CALVITIAMonoUpdater>.Instance.AddBehaviour(this);
		}

		public virtual void OnDestroy()
		{
			var updater = SingletonMono<CALVITIAMonoUpdater>.Instance;
			if(updater != null)
				updater.RemoveBehaviour(this);
		}

		public virtual void UpdateTick()
		{

		}

		public virtual void FixedUpdateTick()
		{

		}

		public virtual void LateUpdateTick()
		{

		}
	}
}
