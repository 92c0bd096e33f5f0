/*
 * Two state interfaces: ISimpleState only enters and exits, and IState also executes.
 */
using UnityEngine;

public interface ISimpleState {
	void Enter();
	void Exit();
}

public interface IState {
	void Enter();
	void Execute();
	void Exit();
}
