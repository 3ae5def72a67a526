using RenvaTra.Globalization;
using UnityEngine;

namespace RenvaTra.StoryTellers
{
	/// <summary>
	/// The language the game is shown in, and the texts it is shown with.
	/// </summary>
	public class LanguageSettings : ScriptableObject
	{
		public StringDatabase stringDatabase;
		public Globalizer.Language language;
	}
}
