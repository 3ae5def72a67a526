using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.Globalization;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;
using RenvaTra.ViewCollections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The View contract the states rely on, and a list screen filled from its collection, on real views.
public class ViewTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	static T Def<T>(string name, string title, int level) where T : UnlockableDefinition
	{
		T def = ScriptableObject.CreateInstance<T>();
		def.name = name;
		def.Title = title;
		def.requiredLevel = level;
		return def;
	}

	// A GUI root holding one inactive view, validated as the scene load validates it.
	static ViewCollection Root(GameObject view)
	{
		GameObject root = new GameObject("GUI");
		root.SetActive(false);
		view.transform.SetParent(root.transform);
		Child(root, "Camera").AddComponent<Camera>();
		ViewCollection collection = root.AddComponent<ViewCollection>();
		root.SetActive(true);
		return collection;
	}

	[Fact]
	public void View_InstantAndUnanimatedTransitionsCompleteAtOnce_HidingAHiddenViewCallsBack()
	{
		World.Reset();
		GameObject go = new GameObject("Popup");
		go.SetActive(false);
		Child(go, "CloseButton").AddComponent<Button>();
		Child(go, "InfoText").AddComponent<Text>();
		go.AddComponent<AnimatorStateMachine>();
		go.AddComponent<PopupView>();
		ViewCollection root = Root(go);
		PopupView view = (PopupView)root.GetView("Popup");
		Assert.Null(root.GetView("Nope"));
		Assert.NotNull(root.camera);
		view.AssignPopupText("Hi");   // validated while inactive

		List<string> log = new List<string>();
		view.Hide(false, () => log.Add("hidden-hide"));
		view.Show(true, () => log.Add("shown:" + view.gameObject.activeSelf));
		Assert.Equal(new[] { "hidden-hide", "shown:True" }, log);

		// The hide callback runs after the view is gone, and may show it again (a state change).
		view.Hide(false, () => { log.Add("hidden:" + view.gameObject.activeSelf); view.Show(false, null); });
		Assert.True(view.gameObject.activeSelf);
		view.Hide(true, null);
		view.Hide(false, () => log.Add("again"));   // repeated hide: still one callback each
		Assert.False(view.gameObject.activeSelf);
		Assert.Equal(new[] { "hidden-hide", "shown:True", "hidden:False", "again" }, log);
	}

	[Fact]
	public void ListScreen_ShowsLockedAndNewItemsAsTheSaveSays_AndSelectsTheEquippedOne()
	{
		World.Reset();
		WingDecalDefinition none = Def<WingDecalDefinition>("Wing_NONE", "Wing.None", 1);
		WingDecalDefinition stripes = Def<WingDecalDefinition>("Wing_Stripes", "Wing.Stripes", 1);
		WingDecalDefinition gold = Def<WingDecalDefinition>("Wing_Gold", "Wing.Gold", 4);
		UnlockableCollection asset = ScriptableObject.CreateInstance<UnlockableCollection>();
		asset.Unlockables.AddRange(new UnlockableDefinition[] { none, stripes, gold });

		UnlockableMasterCollection master = (UnlockableMasterCollection)RuntimeHelpers.GetUninitializedObject(typeof(UnlockableMasterCollection));
		master.wingDecalItems = new List<WingDecalDefinition> { none, stripes, gold };
		master.callSignItems = new List<CallSignDefinition> { Def<CallSignDefinition>("CS_Ace", "Ace", 1) };
		master.missionItems = new List<MissionDefinition>();
		master.freePlayMissionItems = new List<MissionDefinition>();
		master.decalItems = new List<DecalDefinition>();
		master.skinItems = new List<SkinDefinition>();
		SaveData save = SaveData.Load(master);
		save.UnlockItems(new List<string> { "Wing_Stripes" });   // already unlocked: now marked new

		LanguageSettings lang = ScriptableObject.CreateInstance<LanguageSettings>();
		lang.stringDatabase = ScriptableObject.CreateInstance<StringDatabase>();
		lang.stringDatabase.entries.Add(new StringDatabase.Entry { key = "Wing.Stripes", language = lang.language, text = "Stripes" });

		GameObject go = new GameObject("WingDecalSelect");
		go.SetActive(false);
		GameObject scroll = Child(go, "SnapScrollRect");
		scroll.AddComponent<RectTransform>();
		scroll.AddComponent<CanvasGroup>();
		scroll.AddComponent<SnapScrollRect>();
		GameObject content = Child(scroll, "Content");
		content.AddComponent<RectTransform>();
		GameObject template = Child(content, "Template");
		template.AddComponent<RectTransform>();
		UnlockableUIWingDecal item = template.AddComponent<UnlockableUIWingDecal>();
		item.titleText = Child(template, "Title").AddComponent<Text>();
		item.lockIcon = Child(template, "LockIcon");
		item.newIcon = Child(template, "NewIcon");
		foreach (string name in new[] { "CallSignText", "LevelText", "DescText" })
			Child(go, name).AddComponent<Text>();
		Child(go, "LevelBar").AddComponent<Image>();
		Child(go, "BackButton").AddComponent<Button>();
		Child(go, "SelectButton").AddComponent<Button>();
		Child(go, "LockedButton");
		foreach (string name in new[] { "SelectButtonSFX", "NavButtonSFX", "SelectionChangedSFX" })
			Child(go, name).AddComponent<AudioSource>();
		go.AddComponent<WingDecalSelectView>().unlockCollection = asset;
		WingDecalSelectView view = (WingDecalSelectView)Root(go).GetView("WingDecalSelect");

		// As WingDecalSelectState does it: fill, listen, show.
		view.Initialize(save, master, lang);
		List<string> selected = new List<string>();
		view.AssignOnSelectionChanged(selected.Add);
		view.Show(false, null);
		World.Frames(2);

		UnlockableUIWingDecal[] items = content.GetComponentsInChildren<UnlockableUIWingDecal>(false);
		Assert.Equal(new[] { "Wing_NONE", "Wing_Stripes", "Wing_Gold" }, System.Array.ConvertAll(items, x => x.GetUnlockName()));
		Assert.Equal(new[] { "Wing.None", "Stripes", "Wing.Gold" }, System.Array.ConvertAll(items, x => x.titleText.text));
		Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(items, x => x.lockIcon.activeSelf));
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(items, x => x.newIcon.activeSelf));
		Assert.Equal("Ace", go.transform.Find("CallSignText").GetComponent<Text>().text);
		Assert.Equal("Wing_NONE", selected[0]);   // the equipped one

		// Leaving the screen clears the "new" marks in the save.
		view.HideNewIcon("Wing_Stripes");
		Assert.False(items[1].newIcon.activeSelf);
		view.ClearNewIcons(save, master);
		Assert.False(save.GetUnlockDataFromName("Wing_Stripes").isNew);
	}
}
