/*
 * Gives plain, non-MonoBehaviour objects Awake, Start, Update, FixedUpdate and OnDestroy hooks
 * that a host component calls for them. EmptySingleton<T> adds a static instance slot that derived
 * classes such as p_AttackManager fill in their own Awake.
 */
using UnityEngine;

/// <summary>
/// 다른 비모노비헤벼 객체들이 Awake함수를 대신 실행합니다
/// </summary>
public abstract class EmptySingletonBase {
	protected EmptySingletonBase() {

	}

	public virtual void Awake() { }
	public virtual void Start() { }
	public virtual void Update() { }
	public virtual void FixedUpdate() { }
	public virtual void OnDestroy() { }
}

public class EmptySingleton<T> : EmptySingletonBase {
	protected static T _instance;
	public EmptySingleton() { }
	public override void Awake() { }
	public override void Start() { }
	public override void Update() { }
	public override void FixedUpdate() { }
	/// <summary>
	/// Clearing the slot makes Instance return default(T) after teardown, so stale references are
	/// not handed out.
	/// </summary>
	public override void OnDestroy() { _instance = default(T); }
	public static T Instance { get { return _instance; } }
}
