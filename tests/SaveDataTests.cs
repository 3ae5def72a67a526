using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Cysatec.Core.Experience;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.Modules.CysatecGames;
using UnityEngine;
using Xunit;

// SaveData, SaveDataSettings, SaveDataCollectables and ExperienceHelepers, called as the states call them.
public class SaveDataTests
{
	const string PickupScene = "FreePlayIsland";

	static T Def<T>(string name, int level, string context = "*", int pickups = 0) where T : UnlockableDefinition
	{
		T def = ScriptableObject.CreateInstance<T>();
		def.name = name;
		def.Title = name;
		def.requiredLevel = level;
		def.requiredContext = context;
		def.requiredCollectables = pickups;
		return def;
	}

	static MissionDefinition Mission(string name, int level, MissionType type)
	{
		MissionDefinition def = Def<MissionDefinition>(name, level);
		def.missionType = type;
		def.LevelInfo = new LevelInfo(name + "Mission", name + "Environment");
		return def;
	}

	// The collection as UnlockableMasterCollection hands it to the states (definitions already loaded).
	static UnlockableMasterCollection Collection()
	{
		UnlockableMasterCollection c = (UnlockableMasterCollection)RuntimeHelpers.GetUninitializedObject(typeof(UnlockableMasterCollection));
		c.missionItems = new List<MissionDefinition> { Mission("M1", 1, MissionType.Tutorial), Mission("M2", 1, MissionType.Checkpoints), Mission("M3", 3, MissionType.Accuracy) };
		c.freePlayMissionItems = new List<MissionDefinition> { Mission("FP1", 1, MissionType.FreePlay) };
		c.decalItems = new List<DecalDefinition> { Def<DecalDefinition>("Decal_A", 1), Def<DecalDefinition>("Decal_NONE", 1), Def<DecalDefinition>("Decal_Pickups", 1, PickupScene, 3) };
		c.wingDecalItems = new List<WingDecalDefinition> { Def<WingDecalDefinition>("Wing_NONE", 1), Def<WingDecalDefinition>("Wing_B", 2) };
		c.skinItems = new List<SkinDefinition> { Def<SkinDefinition>("Skin_Gold", 5), Def<SkinDefinition>("Skin_Grey", 1) };
		c.callSignItems = new List<CallSignDefinition> { Def<CallSignDefinition>("Maverick", 1), Def<CallSignDefinition>("Iceman", 2) };
		return c;
	}

	[Fact]
	public void Experience_CrossesThresholds_OneLevelPerStep_AndStopsAt13()
	{
		World.Reset();
		SaveData save = SaveData.Load(Collection());
		int levelUps = 0;
		System.Action onLevelUp = delegate { levelUps++; };

		// MissionSuccessState's tally: take what the level needs, add it, level up, go on with the rest.
		int need = ExperienceHelepers.GetXpForLevel(1);
		int deducted;
		bool leveled;
		int remaining = ExperienceHelepers.AddXpToLevel(save.playerXP, save.playerLevel, need + 10, out deducted, out leveled);
		Assert.True(leveled);
		Assert.Equal(need, deducted);
		Assert.Equal(10, remaining);
		save.AddExperience(deducted, onLevelUp);
		Assert.Equal(2, save.playerLevel);
		remaining = ExperienceHelepers.AddXpToLevel(save.playerXP, save.playerLevel, remaining, out deducted, out leveled);
		Assert.False(leveled);
		Assert.Equal(0, remaining);
		save.AddExperience(deducted, onLevelUp);
		int into, forLevel;
		save.playerXP.GetFormattedXP(save.playerLevel, out into, out forLevel);
		Assert.Equal(10, into);
		Assert.Equal(ExperienceHelepers.GetXpForLevel(2), forLevel);
		Assert.Equal(1, levelUps);

		// Several levels at once: one call back per level.
		save.AddExperience(ExperienceHelepers.GetXpToReachLevel(5) - save.playerXP, onLevelUp);
		Assert.Equal(5, save.playerLevel);
		Assert.Equal(4, levelUps);

		// Level 13 is the top: nothing levels further, the bar stays full and never divides by 0.
		save.AddExperience(1000000, onLevelUp);
		Assert.Equal(13, save.playerLevel);
		Assert.Equal(12, levelUps);
		remaining = ExperienceHelepers.AddXpToLevel(save.playerXP, save.playerLevel, 500, out deducted, out leveled);
		Assert.False(leveled);
		Assert.Equal(0, deducted);
		ExperienceHelepers.GetFormattedXP(save.playerXP, save.playerLevel, out into, out forLevel);
		Assert.True(forLevel > 0);
		Assert.Equal(forLevel, into);
		Assert.True(ExperienceHelepers.GetXpForBadgeLevel(1, 0, 0f) > 0);
		Assert.True(ExperienceHelepers.GetXpForBadgeLevel(4, 3, float.PositiveInfinity) > ExperienceHelepers.GetXpForBadgeLevel(1, 3, 1f));
	}

	[Fact]
	public void Unlocks_ByLevel_ByPickupsInTheirLevel_NeverByStar()
	{
		World.Reset();
		UnlockableMasterCollection c = Collection();
		SaveData save = SaveData.Load(c);

		// What level 1 allows starts unlocked; every unlockable has its entry of its kind.
		Assert.False(save.GetUnlockDataFromName("M1").isLocked);
		Assert.True(save.GetUnlockDataFromName("M3").isLocked);
		Assert.IsType<MissionData>(save.GetUnlockDataFromName("FP1"));
		Assert.IsType<EquippableData>(save.GetUnlockDataFromName("Iceman"));
		Assert.True(save.GetUnlockDataFromName("Decal_Pickups").isLocked);
		Assert.Null(save.GetUnlockDataFromName("Unknown"));

		// Level-up as MissionSuccessState.onLevelCallBack does it.
		List<string> unlocked = new List<string>();
		save.AddExperience(ExperienceHelepers.GetXpToReachLevel(3), delegate
		{
			List<string> buffer = c.CheckPlayerUnlocks(save, 0, "*");
			save.UnlockItems(buffer);
			unlocked.AddRange(buffer);
		});
		Assert.Equal(new[] { "Iceman", "Wing_B", "M3" }, unlocked.ToArray());
		Assert.True(save.GetUnlockDataFromName("M3").isNew);
		Assert.True(save.GetUnlockDataFromName("Skin_Gold").isLocked);

		// Pickups unlock only in their own level ("*" or another level never meets it).
		Assert.Empty(c.CheckPlayerUnlocks(save, 10, "*"));
		Assert.Empty(c.CheckPlayerUnlocks(save, 10, "OtherScene"));
		Assert.Empty(c.CheckPlayerUnlocks(save, 2, PickupScene));
		Assert.Equal(new[] { "Decal_Pickups" }, c.CheckPlayerUnlocks(save, 3, PickupScene).ToArray());

		save.ClearNew("M3");
		Assert.False(save.GetUnlockDataFromName("M3").isNew);
	}

	[Fact]
	public void Equip_StaysWithinOneCategory_AndNeedsAnUnlockedItem()
	{
		World.Reset();
		SaveData save = SaveData.Load(Collection());

		// Each category starts with an item equipped ("NONE" first for decals).
		Assert.Equal("Decal_NONE", save.GetEquippedDecalName());
		Assert.Equal("Wing_NONE", save.GetEquippedWingDecalName());
		Assert.Equal("Skin_Grey", save.GetEquippedSkinName());
		Assert.Equal("Maverick", save.GetEquippedCallSignName());

		save.EquipItem("Decal_A");
		Assert.Equal("Decal_A", save.GetEquippedDecalName());
		Assert.False(((EquippableData)save.GetUnlockDataFromName("Decal_NONE")).isEquipped);
		Assert.Equal("Wing_NONE", save.GetEquippedWingDecalName());
		Assert.Equal("Skin_Grey", save.GetEquippedSkinName());

		save.EquipItem("Skin_Gold");   // locked
		Assert.Equal("Skin_Grey", save.GetEquippedSkinName());
	}
}
