/*
 * Caches an animator state machine during validation and plays a state on it by name through
 * playState.
 */
using RenvaTra.AnimatorStateMachines;
using RenvaTra.ProgrammableValidation; 
using RenvaTra.InCommon;

namespace RenvaTra.ViewCollections
{
	public class TutorialUI : PVMonoBehaviour
	{
		AnimatorStateMachine asm;

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			asm = GetElement<AnimatorStateMachine>("*/");
		}

		public void playState(string state)
		{
			asm.SetState(state);
		}
	}
}
