/*
 * Abstract lobby stage: implementers supply init, enter, leave, update, destroy.
 */
using UnityEngine;

public abstract class LobbyStage
{
	public abstract void OnDestroy();
	public abstract void Init();
	public abstract void Enter();
	public abstract void Leave();
	public abstract void Update();
}
