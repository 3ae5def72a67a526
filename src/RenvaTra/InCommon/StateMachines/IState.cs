/*
 * Declares a state's begin, per-frame, end and pause hooks, plus a write-only Action<IState> for
 * switching states.
 */
using System;

namespace RenvaTra.InCommon.StateMachines
{
	public interface IState
	{
		void Begin();
		void Update();
		void LateUpdate();
		void FixedUpdate();
		void End();
		void OnApplicationPaused(bool pPaused);
		Action<IState> ChangeState{set;}
	}
}
