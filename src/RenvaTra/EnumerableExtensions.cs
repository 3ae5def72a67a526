using System.Collections.Generic;

namespace RenvaTra
{
	public static class EnumerableExtensions
	{
		public static List<string> CreateList(this IEnumerable<string> pStrings)
		{
			return pStrings == null ? new List<string>() : new List<string>(pStrings);
		}
	}
}
