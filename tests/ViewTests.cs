using System.Collections.Generic;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.ViewCollections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The View contract the states rely on, on a real view.
public class ViewTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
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
}
