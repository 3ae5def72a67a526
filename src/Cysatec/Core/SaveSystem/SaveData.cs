using System;
using System.Collections.Generic;
using UnityEngine;
using Cysatec.Core.Experience;
using Cysatec.Core.Unlockables;

namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// The player's progress: XP and level, each unlockable's lock and "new" state, the equipped cosmetics,
	/// mission records and the last selected mission. Each change is kept at once (PlayerPrefs).
	/// </summary>
	public class SaveData
	{
		const string prefsKey = "SaveData";
		const string noneName = "NONE";

		public int playerXP;
		public int playerLevel = ExperienceHelepers.MinLevel;

		public string selectedMission = string.Empty;
		public List<MissionData> missions = new List<MissionData>();
		public List<EquippableData> equippables = new List<EquippableData>();

		/// <summary>
		/// The kept progress (a new player's on the first start), brought in step with the collection and kept.
		/// </summary>
		public static SaveData Load(UnlockableMasterCollection collection)
		{
			SaveData data = SavePrefs.Read<SaveData>(prefsKey);
			if (data == null)
			{
				data = new SaveData();
			}
			data.Sync(collection);
			return data;
		}

		/// <summary>
		/// Gives every unlockable of the collection its entry (unlocked if the player's level already allows it),
		/// unlocks what the level allows and equips a default item in each category that has none. Kept.
		/// </summary>
		void Sync(UnlockableMasterCollection collection)
		{
			playerLevel = Mathf.Clamp(playerLevel, ExperienceHelepers.MinLevel, ExperienceHelepers.MaxLevel);
			playerXP = Mathf.Max(playerXP, ExperienceHelepers.GetXpToReachLevel(playerLevel));

			SyncMissions(collection.missionItems);
			SyncMissions(collection.freePlayMissionItems);
			SyncCategory(collection.decalItems, UnlockType.DECAL, true);
			SyncCategory(collection.wingDecalItems, UnlockType.WINGDECAL, true);
			SyncCategory(collection.skinItems, UnlockType.SKIN, false);
			SyncCategory(collection.callSignItems, UnlockType.CALLSIGN, false);
			Save();
		}

		void SyncMissions(List<MissionDefinition> items)
		{
			if (items == null) return;
			for (int i = 0; i < items.Count; i++)
			{
				MissionDefinition def = items[i];
				if (def == null) continue;
				MissionData entry = FindMission(def.name);
				if (entry == null)
				{
					entry = new MissionData();
					entry.name = def.name;
					entry.isLocked = true;
					missions.Add(entry);
				}
				UnlockByLevel(entry, def);
			}
		}

		void SyncCategory<T>(List<T> items, UnlockType type, bool preferNone) where T : UnlockableDefinition
		{
			if (items == null) return;
			List<EquippableData> category = new List<EquippableData>();
			for (int i = 0; i < items.Count; i++)
			{
				T def = items[i];
				if (def == null) continue;
				EquippableData entry = FindEquippable(def.name);
				if (entry == null)
				{
					entry = new EquippableData();
					entry.name = def.name;
					entry.isLocked = true;
					equippables.Add(entry);
				}
				entry.type = type;
				UnlockByLevel(entry, def);
				category.Add(entry);
			}
			if (category.Count == 0) return;

			EquippableData equipped = category.Find(x => x.isEquipped && !x.isLocked);
			if (equipped == null)
			{
				if (preferNone)
				{
					equipped = category.Find(x => !x.isLocked && x.name.Contains(noneName));
				}
				if (equipped == null)
				{
					equipped = category.Find(x => !x.isLocked);
				}
				if (equipped == null)
				{
					equipped = category[0];
					equipped.isLocked = false;
				}
			}
			for (int i = 0; i < equippables.Count; i++)
			{
				if (equippables[i].type == type)
				{
					equippables[i].isEquipped = equippables[i] == equipped;
				}
			}
		}

		void UnlockByLevel(DataRoot entry, UnlockableDefinition def)
		{
			if (entry.isLocked && def.ValidateUnlocked(playerLevel, UnlockableDefinition.AnyContext, 0))
			{
				entry.isLocked = false;
			}
		}

		/// <summary>
		/// The saved entry of an unlockable (a MissionData or an EquippableData), or null for an unknown name.
		/// </summary>
		public DataRoot GetUnlockDataFromName(string name)
		{
			DataRoot mission = FindMission(name);
			if (mission != null)
			{
				return mission;
			}
			return FindEquippable(name);
		}

		public void ClearNew(string name)
		{
			DataRoot entry = GetUnlockDataFromName(name);
			if (entry != null && entry.isNew)
			{
				entry.isNew = false;
				Save();
			}
		}

		public void ClearNews(List<string> names)
		{
			if (names == null) return;
			bool changed = false;
			for (int i = 0; i < names.Count; i++)
			{
				DataRoot entry = GetUnlockDataFromName(names[i]);
				if (entry != null && entry.isNew)
				{
					entry.isNew = false;
					changed = true;
				}
			}
			if (changed) Save();
		}

		/// <summary>
		/// Unlocks the named items and marks them new.
		/// </summary>
		public void UnlockItems(List<string> names)
		{
			if (names == null) return;
			for (int i = 0; i < names.Count; i++)
			{
				DataRoot entry = GetUnlockDataFromName(names[i]);
				if (entry != null)
				{
					entry.isLocked = false;
					entry.isNew = true;
				}
			}
			Save();
		}

		/// <summary>
		/// Equips an unlocked item and unequips the other items of its category.
		/// </summary>
		public void EquipItem(string name)
		{
			EquippableData item = FindEquippable(name);
			if (item == null || item.isLocked)
			{
				Debug.LogWarningFormat("Can't equip {0}", name);
				return;
			}
			for (int i = 0; i < equippables.Count; i++)
			{
				if (equippables[i].type == item.type)
				{
					equippables[i].isEquipped = equippables[i] == item;
				}
			}
			Save();
		}

		public string GetEquippedDecalName()
		{
			return GetEquippedName(UnlockType.DECAL);
		}

		public string GetEquippedWingDecalName()
		{
			return GetEquippedName(UnlockType.WINGDECAL);
		}

		public string GetEquippedSkinName()
		{
			return GetEquippedName(UnlockType.SKIN);
		}

		public string GetEquippedCallSignName()
		{
			return GetEquippedName(UnlockType.CALLSIGN);
		}

		string GetEquippedName(UnlockType type)
		{
			EquippableData item = equippables.Find(x => x.type == type && x.isEquipped);
			return item != null ? item.name : string.Empty;
		}

		/// <summary>
		/// Adds XP; each level threshold crossed (up to the top level) raises the level by one and calls onLevelUp.
		/// </summary>
		public void AddExperience(int xp, Action onLevelUp)
		{
			if (xp > 0 && playerLevel < ExperienceHelepers.MaxLevel)
			{
				playerXP += xp;
			}
			while (playerLevel < ExperienceHelepers.MaxLevel && playerXP >= ExperienceHelepers.GetXpToReachLevel(playerLevel + 1))
			{
				playerLevel++;
				Save();
				if (onLevelUp != null)
				{
					onLevelUp();
				}
			}
			if (playerLevel >= ExperienceHelepers.MaxLevel)
			{
				playerXP = Mathf.Min(playerXP, ExperienceHelepers.GetXpToReachLevel(ExperienceHelepers.MaxLevel));
			}
			Save();
		}

		/// <summary>
		/// The best score of a mission; 0 when it was never completed.
		/// </summary>
		public float GetMissionHighScore(string missionName)
		{
			MissionData mission = FindMission(missionName);
			return mission != null ? mission.highScore : 0f;
		}

		/// <summary>
		/// Keeps the mission's best score (the caller decides whether it is better).
		/// </summary>
		public void SetMissionHighScore(string missionName, float score)
		{
			MissionData mission = GetOrAddMission(missionName);
			if (mission == null) return;
			mission.highScore = score;
			Save();
		}

		/// <summary>
		/// The best badge of a mission: 0 none, 1 bronze, 2 silver, 3 gold.
		/// </summary>
		public int GetMissionBadgeRank(string missionName)
		{
			MissionData mission = FindMission(missionName);
			return mission != null ? mission.badgeRank : 0;
		}

		/// <summary>
		/// Keeps the mission's best badge (the caller decides whether it is better).
		/// </summary>
		public void SetMissionBadgeRank(string missionName, int rank)
		{
			MissionData mission = GetOrAddMission(missionName);
			if (mission == null) return;
			mission.badgeRank = rank;
			Save();
		}

		public void SetSelectedMission(string missionName)
		{
			selectedMission = missionName ?? string.Empty;
			Save();
		}

		public string GetSelectedMissionName()
		{
			return selectedMission;
		}

		/// <summary>
		/// Writes the progress to PlayerPrefs (every change above already does).
		/// </summary>
		public void Save()
		{
			SavePrefs.Write(prefsKey, this);
		}

		MissionData FindMission(string name)
		{
			if (name == null) return null;
			return missions.Find(x => x.name == name);
		}

		EquippableData FindEquippable(string name)
		{
			if (name == null) return null;
			return equippables.Find(x => x.name == name);
		}

		MissionData GetOrAddMission(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			MissionData mission = FindMission(name);
			if (mission == null)
			{
				mission = new MissionData();
				mission.name = name;
				missions.Add(mission);
			}
			return mission;
		}
	}
}
