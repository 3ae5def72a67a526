using System.Collections.Generic;
using System.Linq;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.ViewCollections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The start: the Boot scene's Main runs the game as the engine would; the player taps buttons by name.
public class StartTests
{
	[Fact]
	public void Boot_shows_loading_then_the_main_menu_with_call_sign_and_level()
	{
		World.Reset();
		List<string> seen = Boot();

		Assert.Contains("Loading", seen);
		Assert.Equal("MainMenu", seen.Last());
		Assert.True(seen.IndexOf("Loading") < seen.IndexOf("MainMenu"));
		Assert.False(string.IsNullOrEmpty(TextOn("MainMenu", "CallSignText")));
		Assert.Equal("1", TextOn("MainMenu", "LevelText"));
	}

	[Fact]
	public void Settings_are_saved_and_read_back_after_a_restart()
	{
		World.Reset();
		Boot();
		Tap("SettingsButton");
		Assert.Equal(new[] { "Settings" }, OpenScreens());
		bool invert = Get<Toggle>("Invert Toggle").isOn;

		Tap("Invert Toggle");
		Tap("OkButton");
		Assert.Equal(new[] { "MainMenu" }, OpenScreens());

		Application.Quit();
		Boot();
		Tap("SettingsButton");
		Assert.Equal(!invert, Get<Toggle>("Invert Toggle").isOn);
		Tap("OkButton");
		Assert.Equal(new[] { "MainMenu" }, OpenScreens());
	}

	[Fact]
	public void An_unlock_pops_up_once()
	{
		World.Reset();
		Boot();
		Tap("FreePlayButton");
		Tap("SelectButton");
		Tap("StartButton");
		Tap("Failplane");

		// flying straight on, the plane takes the free-play map's three pickups on its path: the third unlocks
		// the stripes wing decal; its popup shows, closes and doesn't come back
		List<string> popups = new List<string>();
		bool open = false;
		for (int frame = 0; frame < 30 * 60; frame++)
		{
			World.Frames(1);
			bool now = OpenScreens().Contains("Unlock");
			if (now && !open)
				popups.Add(TextOn("Unlock", "UnlockName"));
			open = now;
		}

		Assert.Equal("3", TextOn("HUD", "PickupsCurrent"));
		Assert.False(open);
		Assert.Equal(new[] { "STRIPES" }, popups);
	}

	// Loads Boot and runs frames until the main menu has been open a while; returns the screens seen, in order.
	internal static List<string> Boot()
	{
		SceneManager.LoadScene("Boot");
		List<string> seen = new List<string>();
		for (int frame = 0; frame < 600; frame++)
		{
			World.Frames(1);
			foreach (string screen in OpenScreens())
			{
				if (!seen.Contains(screen))
					seen.Add(screen);
			}
			if (seen.Contains("MainMenu") && frame > 120)
				break;
		}
		return seen;
	}

	// A tap on the active, interactable button or toggle of that name; then a second of frames.
	internal static void Tap(string name)
	{
		Selectable control = Objects().Select(o => o.GetComponent<Selectable>())
			.FirstOrDefault(s => s != null && s.name == name && s is IPointerClickHandler && s.IsInteractable());
		Assert.True(control != null, "no active button named " + name + " on " + string.Join(",", OpenScreens()));
		((IPointerClickHandler)control).OnPointerClick(new PointerEventData(EventSystem.current));
		World.Seconds(1f);
	}

	// A slow drag along the open list by this many items (negative: on to the later ones), then let go.
	internal static void Swipe(int items)
	{
		SnapScrollRect list = Get<SnapScrollRect>("SnapScrollRect");
		Vector2 at = new Vector2(640f, 360f);
		Input.SetTouches(new Touch { position = at });
		list.OnPointerDown(new PointerEventData(EventSystem.current));
		for (int i = 0; i < Mathf.Abs(items) * 100; i++)
		{
			at.x += Mathf.Sign(items) * 4f;
			Input.SetTouches(new Touch { position = at });
			World.Frames(1);
		}
		list.OnPointerUp(new PointerEventData(EventSystem.current));
		Input.SetTouches();
		World.Seconds(2f);
	}

	internal static T Get<T>(string name) where T : Component
	{
		return Objects().Where(o => o.name == name).Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	internal static string[] OpenScreens()
	{
		return Roots().SelectMany(r => r.GetComponentsInChildren<View>(false)).Select(v => v.name).ToArray();
	}

	internal static string TextOn(string screen, string name)
	{
		View view = Roots().SelectMany(r => r.GetComponentsInChildren<View>(false)).First(v => v.name == screen);
		return view.GetComponentsInChildren<Text>(false).First(t => t.name == name).text;
	}

	static IEnumerable<GameObject> Objects()
	{
		return Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(false)).Select(t => t.gameObject);
	}

	static IEnumerable<GameObject> Roots()
	{
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.isLoaded)
			{
				foreach (GameObject root in scene.GetRootGameObjects())
					yield return root;
			}
		}
	}
}
