using System;

namespace RenvaTra.ChainReactions
{
	/// <summary>
	/// Calls an action once and completes.
	/// </summary>
	public class ChainReactionAction : IChainReactionEvent
	{
		private readonly Action action;
		private bool hasRun;

		public ChainReactionAction(Action pAction)
		{
			action = pAction;
		}

		public ITimeProvider timeProvider { get; set; }

		public void Begin()
		{
			hasRun = false;
		}

		public void Update()
		{
			if (hasRun)
			{
				return;
			}
			hasRun = true;
			if (action != null)
			{
				action();
			}
		}

		public void End()
		{
		}

		public bool CheckComplete()
		{
			return hasRun;
		}
	}
}
