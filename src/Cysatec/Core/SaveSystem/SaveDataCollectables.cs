using System.Collections.Generic;
using UnityEngine;

namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// Free-play pickups collected, per mission scene: one flag (0/1) per pickup. Each change is kept at once.
	/// </summary>
	public class SaveDataCollectables
	{
		const string prefsKey = "SaveDataCollectables";

		public Dictionary<string, int[]> levels = new Dictionary<string, int[]>();

		/// <summary>
		/// The kept pickups, or none on the first start.
		/// </summary>
		public static SaveDataCollectables Load()
		{
			SaveDataCollectables data = SavePrefs.Read<SaveDataCollectables>(prefsKey);
			if (data == null)
			{
				data = new SaveDataCollectables();
			}
			if (data.levels == null)
			{
				data.levels = new Dictionary<string, int[]>();
			}
			return data;
		}

		/// <summary>
		/// A copy of the level's flags; empty for a level never seen.
		/// </summary>
		public int[] GetCollectables(string level)
		{
			return (int[])Get(level).Clone();
		}

		/// <summary>
		/// Sets the level's pickup count, keeping the flags of the pickups that remain.
		/// </summary>
		public void Resize(string level, int count)
		{
			int[] old = Get(level);
			int[] resized = new int[Mathf.Max(0, count)];
			System.Array.Copy(old, resized, Mathf.Min(old.Length, resized.Length));
			levels[Key(level)] = resized;
			Save();
		}

		public int GetCollected(string level)
		{
			int[] flags = Get(level);
			int count = 0;
			for (int i = 0; i < flags.Length; i++)
			{
				if (flags[i] != 0)
				{
					count++;
				}
			}
			return count;
		}

		public int GetTotal(string level)
		{
			return Get(level).Length;
		}

		public bool IsCollectedAtIndex(string level, int index)
		{
			int[] flags = Get(level);
			return index >= 0 && index < flags.Length && flags[index] != 0;
		}

		public void CollectAtIndex(string level, int index)
		{
			int[] flags = Get(level);
			flags[index] = 1;
			levels[Key(level)] = flags;
			Save();
		}

		int[] Get(string level)
		{
			int[] flags;
			if (levels.TryGetValue(Key(level), out flags) && flags != null)
			{
				return flags;
			}
			return new int[0];
		}

		static string Key(string level)
		{
			return level ?? string.Empty;
		}

		void Save()
		{
			SavePrefs.Write(prefsKey, this);
		}
	}
}
