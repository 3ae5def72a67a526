using UnityEngine;

namespace RenvaTra.ChainReactions
{
	/// <summary>
	/// The default time of a ChainReaction: scaled game time.
	/// </summary>
	public class ScaledTimeProvider : ITimeProvider
	{
		public float Now()
		{
			return Time.time;
		}
	}
}
