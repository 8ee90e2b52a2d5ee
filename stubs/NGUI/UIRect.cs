// Stand-in for NGUI's UIRect: the base of widgets and panels. It has an alpha and turns Unity's
// messages into the virtual steps that subclasses override (Awake, OnEnable, OnDisable, OnStart).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	protected virtual void Awake() { }

	protected virtual void OnEnable() { }

	protected virtual void OnDisable() { }

	protected void Start()
	{
		OnStart();
	}

	protected virtual void OnStart() { }

	public void Update() { }
}
