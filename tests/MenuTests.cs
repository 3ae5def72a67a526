using System.Linq;
using Cysatec.Core;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGUIs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StartTests;

// The menus from the Boot scene on: main menu marks, free play, customisation, automatic quality.
public class MenuTests
{
	[Fact]
	public void Free_play_menu_flies_the_picked_map_and_Back_returns()
	{
		World.Reset();
		Boot();
		Tap("FreePlayButton");
		Assert.Equal(new[] { "FreePlayMenu" }, OpenScreens());
		Tap("BackButton");
		Assert.Equal(new[] { "MainMenu" }, OpenScreens());

		Tap("FreePlayButton");
		Tap("SelectButton");
		Assert.Contains("FreePlayMissionBriefing", OpenScreens());
		Tap("StartButton");
		Tap("Failplane");
		World.Seconds(3f);
		Assert.Contains("HUD", OpenScreens());
		Assert.Equal("0", TextOn("HUD", "PickupsCurrent"));
		Assert.Equal("5", TextOn("HUD", "PickupsTotal"));
	}

	[Fact]
	public void Free_play_pickups_are_kept_over_a_restart()
	{
		World.Reset();
		Boot();
		FlyFreePlay(30f);
		Assert.Equal("3", TextOn("HUD", "PickupsCurrent"));

		Application.Quit();
		Boot();
		FlyFreePlay(3f);
		Assert.Equal("3", TextOn("HUD", "PickupsCurrent"));
	}

	[Fact]
	public void Main_menu_marks_the_customisation_with_a_new_item_until_its_list_is_seen()
	{
		World.Reset();
		Boot();
		Assert.Equal(new bool[4], NewMarks());

		// the free-play pickups unlock the stripes wing decal
		FlyFreePlay(30f);
		Tap("PauseButton");
		Tap("QuitButton");
		Assert.Equal(new[] { "MainMenu" }, OpenScreens());
		Assert.Equal(new[] { false, false, false, true }, NewMarks());

		Tap("WingDecalButton");
		Tap("BackButton");
		Assert.Equal(new bool[4], NewMarks());
	}

	[Fact]
	public void Customisation_previews_the_item_shows_its_lock_and_Back_restores_the_equipped_look()
	{
		World.Reset();
		Boot();
		PlayerVehicle plane = Object.FindObjectOfType<GameRoot>().vehicle;
		Material skin = plane.BaseMesh.sharedMaterial;

		Tap("DecalsButton");
		Swipe(-1);
		Assert.Equal("Reach level 2 to unlock.", Get<Text>("DescText").text);
		Assert.Null(GameObject.Find("SelectButton"));
		Assert.NotNull(GameObject.Find("LockedButton"));
		Assert.True(plane.TailfinDecalMesh.gameObject.activeSelf);
		Tap("BackButton");
		Assert.False(plane.TailfinDecalMesh.gameObject.activeSelf);

		Tap("SkinsButton");
		Swipe(-1);
		Assert.NotEqual(skin.name, plane.BaseMesh.sharedMaterial.name);
		Assert.Contains("13", Get<Text>("DescText").text);
		Tap("BackButton");
		Assert.Equal(skin.name, plane.BaseMesh.sharedMaterial.name);

		Tap("CallSignButton");
		Swipe(-1);
		Assert.Contains("4", Get<Text>("DescText").text);
		Tap("BackButton");
		Assert.Equal("FALCON", TextOn("MainMenu", "CallSignText"));
	}

	[Fact]
	public void Each_customisation_equipped_is_kept_over_a_restart()
	{
		World.Reset();
		PlayerPrefs.SetString("SaveData", "{\"playerLevel\":13}");
		PlayerPrefs.Save();
		Boot();
		FlyFreePlay(30f);
		Tap("PauseButton");
		Tap("QuitButton");

		foreach (string button in new[] { "DecalsButton", "WingDecalButton", "SkinsButton", "CallSignButton" })
		{
			Tap(button);
			Swipe(-1);
			Tap("SelectButton");
			Assert.Equal(new[] { "MainMenu" }, OpenScreens());
		}

		Application.Quit();
		Boot();
		PlayerVehicle plane = Object.FindObjectOfType<GameRoot>().vehicle;
		Assert.Equal("VIPER", TextOn("MainMenu", "CallSignText"));
		Assert.Equal("Mat.Decal.Star", plane.TailfinDecalMesh.sharedMaterial.name);
		Assert.True(plane.TailfinDecalMesh.gameObject.activeSelf);
		Assert.Equal("Mat.WingDecal.Stripes", plane.WingDecalMesh.sharedMaterial.name);
		Assert.True(plane.WingDecalMesh.gameObject.activeSelf);
		Assert.Equal("Mat.Skin.Gold", plane.BaseMesh.sharedMaterial.name);
	}

	[Fact]
	public void Automatic_quality_follows_the_frame_rate_and_the_slider_when_off()
	{
		World.Reset();
		Boot();
		World.Frames(1500, 1f / 10f);
		Assert.Equal(384, RenderWidth());
		World.Frames(1500, 1f / 60f);
		Assert.Equal(1280, RenderWidth());

		Tap("SettingsButton");
		Assert.True(Get<Toggle>("Automatic Quality Toggle").isOn);
		Tap("Automatic Quality Toggle");
		Get<CanvasGroup>("Quality Slider").GetComponentInChildren<Slider>().value = 0f;
		Tap("OkButton");
		World.Frames(200, 1f / 60f);
		Assert.Equal(384, RenderWidth());
	}

	static int RenderWidth()
	{
		return Object.FindObjectOfType<Main>().gameScreen.texture.width;
	}

	static bool[] NewMarks()
	{
		return new[] { "CallSignButton", "SkinsButton", "DecalsButton", "WingDecalButton" }
			.Select(b => Get<Transform>(b).Find("NewIcon").gameObject.activeSelf).ToArray();
	}

	// From the Main menu: the free-play map, flown straight on for that long.
	static void FlyFreePlay(float seconds)
	{
		Tap("FreePlayButton");
		Tap("SelectButton");
		Tap("StartButton");
		Tap("Failplane");
		World.Seconds(seconds);
	}
}
