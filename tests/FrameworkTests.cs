using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenvaTra.Applications;
using RenvaTra.ChainReactions;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.ProgrammableValidation;
using RenvaTra.ViewCollections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The framework rules the game rests on, through the classes as src uses them.
public class FrameworkTests
{
	// Looks its elements up the way the views do (SettingsView, MainMenuView, TutorialView, WaterSprayEffect).
	class ProbeView : PVMonoBehaviour
	{
		public Text title;
		public Slider slider;
		public Transform callSignNewIcon;
		public Transform waves;
		public List<TutorialUI> tutorials;
		public CanvasGroup group;
		public Text missing;
		public Image notOnTitle;

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			title = GetElement<Text>("*/Title");
			slider = GetElement<Slider>("*/Sensitivity Slider/Slider");
			callSignNewIcon = GetElement<Transform>("/Canvas/Panel/EditCallSign/NewIcon");
			waves = GetElement<Transform>("Wave Particles");
			tutorials = GetElements<TutorialUI>("*/").ToList();
			group = GetElement<CanvasGroup>();
			missing = GetElement<Text>("*/NoSuchText");
			notOnTitle = GetElement<Image>("*/Title");
		}
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	[Fact]
	public void PVMonoBehaviour_FindsInactiveElementsByEveryPathForm_AndReportsMissingOnes()
	{
		World.Reset();
		GameObject root = new GameObject("Settings");
		root.SetActive(false);
		root.AddComponent<CanvasGroup>();
		GameObject canvas = Child(root, "Canvas");
		GameObject panel = Child(canvas, "Panel", false);
		GameObject title = Child(panel, "Title", false);
		title.AddComponent<Text>();
		GameObject sensitivity = Child(panel, "Sensitivity Slider");
		Child(sensitivity, "Slider", false).AddComponent<Slider>();
		GameObject decalIcon = Child(Child(panel, "EditDecals"), "NewIcon", false);
		GameObject callSignIcon = Child(Child(panel, "EditCallSign"), "NewIcon", false);
		GameObject waves = Child(root, "Wave Particles", false);
		Child(Child(panel, "Deep"), "Tip", false).AddComponent<TutorialUI>();
		Child(panel, "Tip2").AddComponent<TutorialUI>();
		ProbeView view = root.AddComponent<ProbeView>();

		List<OperationResultMessage> reports = new List<OperationResultMessage>();
		view.Validate(reports.Add);
		view.Validate(reports.Add);

		Assert.Same(title.GetComponent<Text>(), view.title);
		Assert.NotNull(view.slider);
		Assert.Same(callSignIcon.transform, view.callSignNewIcon);
		Assert.NotSame(decalIcon.transform, view.callSignNewIcon);
		Assert.Same(waves.transform, view.waves);
		Assert.Equal(2, view.tutorials.Count);
		Assert.Same(root.GetComponent<CanvasGroup>(), view.group);
		Assert.Null(view.missing);
		Assert.Null(view.notOnTitle);
		Assert.Equal(2, reports.Count);
		GameObjectDoesNotExist noObject = Assert.IsType<GameObjectDoesNotExist>(reports[0]);
		Assert.Equal("*/NoSuchText", noObject.path);
		ComponentDoesNotExist noComponent = Assert.IsType<ComponentDoesNotExist>(reports[1]);
		Assert.Same(title.transform, noComponent.transform);
		Assert.All(reports, r => Assert.False(r.success));
	}

	static IEnumerable Nested(List<string> log)
	{
		log.Add("nested 1");
		yield return null;
		log.Add("nested 2");
	}

	static IEnumerable Outer(List<string> log)
	{
		log.Add("outer 1");
		yield return Nested(log);
		log.Add("outer 2");
		yield return null;
		log.Add("outer 3");
	}

	[Fact]
	public void ChainReaction_RunsActionDelayAndNestedEnumerableInOrder_AndClearsFromInsideAnAction()
	{
		World.Reset();
		List<string> log = new List<string>();
		ChainReaction chain = new ChainReaction();
		chain.AddAction(() => log.Add("action"));
		chain.AddDelay(0.5f);
		chain.AddEnumerable(Outer(log));
		chain.AddAction(() => { log.Add("clear"); chain.Clear(); chain.AddAction(() => log.Add("after clear")); });
		chain.AddAction(() => log.Add("dropped"));

		chain.Update();
		Assert.Equal(new[] { "action" }, log);
		World.Seconds(0.25f);
		chain.Update();
		Assert.Equal(new[] { "action" }, log);
		World.Seconds(0.3f);
		chain.Update();
		Assert.Equal(new[] { "action", "outer 1", "nested 1" }, log);
		chain.Update();
		Assert.Equal(new[] { "action", "outer 1", "nested 1", "nested 2", "outer 2" }, log);
		chain.Update();
		chain.Update();
		chain.Update();
		Assert.Equal(new[] { "action", "outer 1", "nested 1", "nested 2", "outer 2", "outer 3", "clear", "after clear" }, log);
	}

	class LoggingState : IState
	{
		public readonly string name;
		public readonly List<string> log;
		public Action<IState> ChangeState { get; set; }
		public IState nextOnUpdate;

		public LoggingState(string name, List<string> log)
		{
			this.name = name;
			this.log = log;
		}

		public void Begin() { log.Add("begin " + name); }
		public void Update()
		{
			log.Add("update " + name);
			if (nextOnUpdate != null)
			{
				ChangeState(nextOnUpdate);
				log.Add("update " + name + " returns");
			}
		}
		public void LateUpdate() { }
		public void FixedUpdate() { }
		public void End() { log.Add("end " + name); }
		public void OnApplicationPaused(bool paused) { }
	}

	[Fact]
	public void StateMachine_VerifiesThenEndsThenBegins_AndAStateMayChangeStateFromItsUpdate()
	{
		List<string> log = new List<string>();
		StateMachine machine = new StateMachine();
		machine.OnVerify = state => { log.Add("verify " + ((LoggingState)state).name); return state; };
		LoggingState a = new LoggingState("a", log);
		LoggingState b = new LoggingState("b", log);
		a.nextOnUpdate = b;

		machine.ChangeState(a);
		machine.Update();
		machine.Update();

		Assert.Equal(new[] { "verify a", "begin a", "update a", "verify b", "end a", "begin b", "update a returns", "update b" }, log);
		Assert.Same(b, machine.currentState);
	}

	class Counted : PVMonoBehaviour
	{
		public int validations;

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			validations++;
		}
	}

	[Fact]
	public void SceneRootLoadOrGet_ReturnsTheAlreadyLoadedRoot_AndLoadsAgainAfterDispose()
	{
		World.Reset();
		const string sceneName = "FrameworkTestsMenuScene";
		string scenes = Path.Combine(Application.dataPath, "Scenes");
		Directory.CreateDirectory(scenes);
		string file = Path.Combine(scenes, sceneName + ".json");
		File.WriteAllText(file, "{\"objects\":[{\"name\":\"MainMenuRoot\",\"components\":[{\"type\":\"RenvaTra.Modules.CysatecGames.MainMenuRoot\"}],"
			+ "\"children\":[{\"name\":\"Hidden\",\"active\":false,\"components\":[{\"type\":\"FrameworkTests+Counted\"}]}]}]}");
		try
		{
			List<MainMenuRoot> loaded = new List<MainMenuRoot>();
			ChainReaction chain = new ChainReaction();
			for (int i = 0; i < 2; i++)
			{
				chain.AddEnumerable(SceneRoot.LoadOrGet<MainMenuRoot>(sceneName, true, root => loaded.Add(root)));
			}
			for (int i = 0; i < 10 && loaded.Count < 2; i++)
			{
				chain.Update();
				World.Frames(1);
			}

			Assert.Equal(2, loaded.Count);
			Assert.NotNull(loaded[0]);
			Assert.Same(loaded[0], loaded[1]);
			// the root validated its inactive element once, at load; activating it doesn't validate it again
			Counted hidden = loaded[0].GetComponentInChildren<Counted>(true);
			Assert.Equal(1, hidden.validations);
			hidden.gameObject.SetActive(true);
			Assert.Equal(1, hidden.validations);

			loaded[0].Dispose();
			Assert.True(loaded[0].isDisposed);
			chain.AddEnumerable(SceneRoot.LoadOrGet<MainMenuRoot>(sceneName, true, root => loaded.Add(root)));
			for (int i = 0; i < 10 && loaded.Count < 3; i++)
			{
				chain.Update();
				World.Frames(1);
			}

			Assert.Equal(3, loaded.Count);
			Assert.NotSame(loaded[0], loaded[2]);
			Assert.False(loaded[2].isDisposed);
		}
		finally
		{
			File.Delete(file);
		}
	}
}
