using System;
using System.Collections;
using System.Collections.Generic;

namespace RenvaTra.ChainReactions
{
	/// <summary>
	/// Runs a queue of events one after another, stepped by Update. An event that
	/// completes hands over to the next within the same Update; an enumerable that
	/// yields ends the Update. Clear may be called from inside an event.
	/// </summary>
	public class ChainReaction
	{
		private readonly List<IChainReactionEvent> events = new List<IChainReactionEvent>();
		private bool headHasBegun;
		private bool isUpdating;
		private int clearCount;
		private readonly ITimeProvider timeProvider = new ScaledTimeProvider();

		public void AddAction(Action pAction)
		{
			Add(new ChainReactionAction(pAction));
		}

		public void AddDelay(float pSeconds)
		{
			Add(new ChainReactionDelay(pSeconds));
		}

		public void AddEnumerable(IEnumerable pEnumerable)
		{
			Add(new ChainReactionEnumerable(pEnumerable));
		}

		private void Add(IChainReactionEvent pEvent)
		{
			pEvent.timeProvider = timeProvider;
			IChainReactionTimeEvent timeEvent = pEvent as IChainReactionTimeEvent;
			if (timeEvent != null)
			{
				timeEvent.chainReaction = this;
			}
			events.Add(pEvent);
		}

		public void Clear()
		{
			events.Clear();
			headHasBegun = false;
			clearCount++;
		}

		public void Update()
		{
			if (isUpdating)
			{
				return;
			}

			isUpdating = true;
			try
			{
				int clearsBefore = clearCount;
				while (events.Count > 0)
				{
					IChainReactionEvent head = events[0];

					if (!headHasBegun)
					{
						headHasBegun = true;
						head.Begin();
						if (clearCount != clearsBefore)
						{
							return;
						}
					}

					head.Update();
					if (clearCount != clearsBefore)
					{
						return;
					}

					if (!head.CheckComplete())
					{
						return;
					}

					events.RemoveAt(0);
					headHasBegun = false;
					head.End();
					if (clearCount != clearsBefore)
					{
						return;
					}
				}
			}
			finally
			{
				isUpdating = false;
			}
		}
	}
}
