namespace RenvaTra.Globalization
{
	public class Globalizer
	{
		/// <summary>
		/// The languages a StringDatabase can hold texts in.
		/// </summary>
		public enum Language
		{
			English
		}
	}
}
