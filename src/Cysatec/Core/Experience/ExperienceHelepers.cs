using UnityEngine;

namespace Cysatec.Core.Experience
{
	/// <summary>
	/// The experience rules: XP earned per mission and the level table. playerXP is the player's total XP;
	/// level L is reached with GetXpToReachLevel(L) XP, and MaxLevel is the last level.
	/// </summary>
	public static class ExperienceHelepers
	{
		public const int MinLevel = 1;
		public const int MaxLevel = 13;

		const int baseLevelXP = 1000;
		const int levelXPStep = 500;
		const int baseMissionXP = 100;
		const int missionXPStep = 50;
		const float minPointRatio = 0.5f;
		const float maxPointRatio = 1.5f;
		static readonly float[] badgeFactors = { 0.5f, 1f, 1.5f, 2f };

		/// <summary>
		/// XP needed to go from this level to the next (for MaxLevel: the size of its last step, never 0).
		/// </summary>
		public static int GetXpForLevel(int playerLevel)
		{
			int level = Mathf.Clamp(playerLevel, MinLevel, MaxLevel - 1);
			return baseLevelXP + levelXPStep * (level - 1);
		}

		/// <summary>
		/// Total XP at which a player reaches this level.
		/// </summary>
		public static int GetXpToReachLevel(int playerLevel)
		{
			int level = Mathf.Clamp(playerLevel, MinLevel, MaxLevel);
			int total = 0;
			for (int i = MinLevel; i < level; i++)
			{
				total += GetXpForLevel(i);
			}
			return total;
		}

		/// <summary>
		/// XP earned for a completed mission: more for later missions, better badges and a better score
		/// against gold (pointRatio, clamped), and never 0.
		/// </summary>
		public static int GetXpForBadgeLevel(int missionNumber, int badgeLevel, float pointRatio)
		{
			float ratio = Mathf.Clamp(pointRatio, minPointRatio, maxPointRatio);
			float badge = badgeFactors[Mathf.Clamp(badgeLevel, 0, badgeFactors.Length - 1)];
			int mission = Mathf.Max(1, missionNumber);
			return Mathf.Max(1, Mathf.RoundToInt((baseMissionXP + missionXPStep * mission) * badge * ratio));
		}

		/// <summary>
		/// Splits the total XP into the XP gained within the current level and the XP that level needs.
		/// At MaxLevel the bar is full: both are that level's step.
		/// </summary>
		public static void GetFormattedXP(this int playerXP, int playerLevel, out int xpIntoLevel, out int xpForLevel)
		{
			xpForLevel = GetXpForLevel(playerLevel);
			if (playerLevel >= MaxLevel)
			{
				xpIntoLevel = xpForLevel;
				return;
			}
			xpIntoLevel = Mathf.Clamp(playerXP - GetXpToReachLevel(playerLevel), 0, xpForLevel);
		}

		/// <summary>
		/// Takes from xpToAdd what the current level still needs (xpDeducted) and tells whether that completes it.
		/// Returns the XP left over for the next level. At MaxLevel nothing is taken and nothing levels.
		/// </summary>
		public static int AddXpToLevel(int playerXP, int playerLevel, int xpToAdd, out int xpDeducted, out bool leveled)
		{
			xpDeducted = 0;
			leveled = false;
			if (xpToAdd <= 0)
			{
				return 0;
			}
			if (playerLevel >= MaxLevel)
			{
				return xpToAdd;
			}
			int xpIntoLevel;
			int xpForLevel;
			GetFormattedXP(playerXP, playerLevel, out xpIntoLevel, out xpForLevel);
			int needed = xpForLevel - xpIntoLevel;
			xpDeducted = Mathf.Min(xpToAdd, needed);
			leveled = xpDeducted >= needed;
			return xpToAdd - xpDeducted;
		}
	}
}
