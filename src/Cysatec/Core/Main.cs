using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenvaTra.Applications;
using RenvaTra.ChainReactions;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.StoryTellers;
using Cysatec.Core.SaveSystem;

namespace Cysatec.Core
{
	/// <summary>
	/// The first behaviour the engine starts (Boot scene). Builds the language, the unlockables,
	/// the saves and the shared unlock buffer, and runs the application states from BootState on.
	/// </summary>
	public class Main : MonoBehaviour
	{
		private const string languageResourceName = "LanguageSettings";

		public static float fps;
		public static event Action<float> onUpdateTick;

		public RawImage gameScreen;
		public RawImage hudScreen;
		public Canvas loadOverlayCanvas;

		private LanguageSettings languageSettings;
		private UnlockableMasterCollection unlockableCollection;
		private SaveData saveData;
		private SaveDataSettings saveSettings;
		private SaveDataCollectables saveCollectables;
		private List<string> unlockBuffer;

		private IApplicationState currentState;
		private IApplicationState requestedState;
		private IApplicationState preloadingState;
		private ChainReaction preload = new ChainReaction();

		void Awake()
		{
			languageSettings = Resources.Load<LanguageSettings>(languageResourceName);
			if (languageSettings == null)
			{
				Debug.LogError("Main: no LanguageSettings resource named " + languageResourceName);
			}
			unlockableCollection = new UnlockableMasterCollection(languageSettings);
			saveData = SaveData.Load(unlockableCollection);
			saveSettings = SaveDataSettings.Load();
			saveCollectables = SaveDataCollectables.Load();
			unlockBuffer = new List<string>();
		}

		void Start()
		{
			ChangeState(new BootState());
		}

		void Update()
		{
			float unscaledDeltaTime = Time.unscaledDeltaTime;
			if (unscaledDeltaTime > 0f)
			{
				float now = 1f / unscaledDeltaTime;
				fps = fps > 0f ? Mathf.Lerp(fps, now, 0.1f) : now;
			}

			RaiseUpdateTick(Time.deltaTime);

			RunStates();
			preload.Update();
			RunStates();
			if (currentState != null)
			{
				currentState.Update();
			}
			RunStates();
		}

		void LateUpdate()
		{
			if (currentState != null)
			{
				currentState.LateUpdate();
			}
		}

		void FixedUpdate()
		{
			if (currentState != null)
			{
				currentState.FixedUpdate();
			}
		}

		void OnApplicationPause(bool paused)
		{
			if (currentState != null)
			{
				currentState.OnApplicationPaused(paused);
			}
		}

		void OnGUI()
		{
			MainBaseState state = currentState as MainBaseState;
			if (state != null)
			{
				state.OnGUI();
			}
		}

		/// <summary>
		/// What every state gets as its ChangeState. The change is made when the running step
		/// (a Begin, an Update, a callback) has finished; the last one asked wins.
		/// </summary>
		private void ChangeState(IState next)
		{
			IApplicationState state = next as IApplicationState;
			if (state == null)
			{
				Debug.LogError("Main: not an application state: " + next);
				return;
			}
			requestedState = state;
		}

		/// <summary>
		/// Makes the asked change: a state not yet preloaded first runs its preload routine over the
		/// next frames (a LoadOperationMessage or null means the next frame), then it is entered.
		/// </summary>
		private void RunStates()
		{
			while (preloadingState == null && requestedState != null)
			{
				IApplicationState next = requestedState;
				requestedState = null;
				Inject(next);

				if (next.hasBeenPreloaded)
				{
					Enter(next);
				}
				else
				{
					preloadingState = next;
					preload.AddEnumerable(next.PreloadRoutine());
					preload.AddAction(delegate
					{
						preloadingState = null;
						next.hasBeenPreloaded = true;
						Enter(next);
					});
				}
			}
		}

		private void Inject(IApplicationState state)
		{
			MainBaseState mainState = state as MainBaseState;
			if (mainState == null)
			{
				return;
			}
			mainState.SetLanguage(languageSettings);
			mainState.SetUnlockableCollection(unlockableCollection);
			mainState.SetSaveData(saveData);
			mainState.SetSaveDataSettings(saveSettings);
			mainState.SetSaveDataCollectables(saveCollectables);
			mainState.SetUnlockBuffer(unlockBuffer);
			mainState.gameScreen = gameScreen;
			mainState.hudScreen = hudScreen;
			mainState.loadOverlayCanvas = loadOverlayCanvas;
		}

		private void Enter(IApplicationState next)
		{
			if (currentState != null)
			{
				currentState.End();
			}
			next.ChangeState = ChangeState;
			currentState = next;
			next.Begin();
		}

		/// <summary>
		/// Raises onUpdateTick; handlers whose target object has been destroyed (their scene was
		/// unloaded without disposing them) are dropped.
		/// </summary>
		private static void RaiseUpdateTick(float deltaTime)
		{
			Action<float> tick = onUpdateTick;
			if (tick == null)
			{
				return;
			}
			foreach (System.Delegate handler in tick.GetInvocationList())
			{
				Action<float> action = (Action<float>)handler;
				UnityEngine.Object target = handler.Target as UnityEngine.Object;
				if (handler.Target is UnityEngine.Object && target == null)
				{
					onUpdateTick -= action;
					continue;
				}
				action(deltaTime);
			}
		}
	}
}
