using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenvaTra.Globalization
{
	/// <summary>
	/// The localized texts, one entry per key and language. Several entries may share a
	/// key and language: they are variants of one text (GetAllMatches returns them all).
	/// </summary>
	public class StringDatabase : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public Globalizer.Language language;
			public string text;
		}

		public List<Entry> entries = new List<Entry>();

		/// <summary>
		/// The text of the first entry with this key in this language, or the key itself when there is none.
		/// </summary>
		public string GetFirstMatch(string pKey, Globalizer.Language pLanguage)
		{
			if (entries != null)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					Entry entry = entries[i];
					if (entry != null && entry.key == pKey && entry.language == pLanguage && entry.text != null)
					{
						return entry.text;
					}
				}
			}
			return pKey;
		}

		/// <summary>
		/// The texts of every entry with this key in this language, in their order (none when there is no such entry).
		/// </summary>
		public IEnumerable<string> GetAllMatches(string pKey, Globalizer.Language pLanguage)
		{
			List<string> matches = new List<string>();
			if (entries != null)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					Entry entry = entries[i];
					if (entry != null && entry.key == pKey && entry.language == pLanguage && entry.text != null)
					{
						matches.Add(entry.text);
					}
				}
			}
			return matches;
		}
	}
}
