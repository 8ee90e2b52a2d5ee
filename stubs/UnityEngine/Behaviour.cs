// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				EnabledChanged();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && go != null && go.activeInHierarchy; }
		}

		internal virtual void EnabledChanged() { }

		// Sets the flag without messages (cloning).
		internal void SetEnabledQuiet(bool value) { _enabled = value; }
	}
}
