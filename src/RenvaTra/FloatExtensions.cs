namespace RenvaTra
{
	public static class FloatExtensions
	{
		/// <summary>
		/// Wraps the value into [min, max), e.g. 1.25f.Wrap(0f, 1f) == 0.25f and -0.25f.Wrap(0f, 1f) == 0.75f.
		/// </summary>
		public static float Wrap(this float pValue, float pMin, float pMax)
		{
			float range = pMax - pMin;
			if (range <= 0f)
			{
				return pMin;
			}
			float wrapped = (pValue - pMin) % range;
			if (wrapped < 0f)
			{
				wrapped += range;
			}
			if (wrapped >= range)
			{
				wrapped = 0f;
			}
			return pMin + wrapped;
		}
	}
}
