/*
 * Extends IState with a settable preloaded flag and a preload routine returned as a plain
 * IEnumerable.
 */
using System.Collections;
using RenvaTra.Applications;
using RenvaTra.InCommon.StateMachines;

namespace RenvaTra.Applications
{
	public interface IApplicationState : IState
	{
		bool hasBeenPreloaded {set;get;}
		IEnumerable PreloadRoutine();
	}
}
