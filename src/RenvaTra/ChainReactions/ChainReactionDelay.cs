namespace RenvaTra.ChainReactions
{
	/// <summary>
	/// Completes when its time provider has advanced by the given seconds.
	/// </summary>
	public class ChainReactionDelay : IChainReactionTimeEvent
	{
		private readonly float seconds;
		private float startTime;

		public ChainReactionDelay(float pSeconds)
		{
			seconds = pSeconds;
		}

		public ITimeProvider timeProvider { get; set; }

		public ChainReaction chainReaction { get; set; }

		public void Begin()
		{
			startTime = timeProvider.Now();
		}

		public void Update()
		{
		}

		public void End()
		{
		}

		public bool CheckComplete()
		{
			return timeProvider.Now() >= startTime + seconds;
		}
	}
}
