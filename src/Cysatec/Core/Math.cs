namespace Cysatec.Core
{
	public static class Math
	{
		/// <summary>
		/// Linear interpolation from a to b, t clamped to [0, 1].
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			if (t < 0f)
			{
				t = 0f;
			}
			else if (t > 1f)
			{
				t = 1f;
			}
			return a + (b - a) * t;
		}
	}
}
