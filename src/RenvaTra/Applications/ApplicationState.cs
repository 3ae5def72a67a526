using System;
using System.Collections;
using System.Collections.Generic;
using RenvaTra.InCommon.StateMachines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenvaTra.Applications
{
	/// <summary>
	/// A state of the application. The machine running it injects its ChangeState through
	/// IState.ChangeState; the state moves on with the protected ChangeState(next).
	/// Before a state is first begun the machine runs its PreloadRoutine (once per instance:
	/// hasBeenPreloaded).
	/// </summary>
	public abstract class ApplicationState : IApplicationState
	{
		private static readonly Dictionary<string, ApplicationModule> modules = new Dictionary<string, ApplicationModule>();

		private Action<IState> changeState;

		Action<IState> IState.ChangeState
		{
			set { changeState = value; }
		}

		public bool hasBeenPreloaded { get; set; }

		public virtual IEnumerable PreloadRoutine()
		{
			yield break;
		}

		public virtual void Begin()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void LateUpdate()
		{
		}

		public virtual void FixedUpdate()
		{
		}

		public virtual void End()
		{
		}

		public virtual void OnApplicationPaused(bool pPaused)
		{
		}

		protected void ChangeState(IState pNextState)
		{
			if (changeState == null)
			{
				Debug.LogError(string.Format("{0} is not run by a state machine: it can't change to {1}", GetType().Name, pNextState));
				return;
			}
			changeState(pNextState);
		}

		/// <summary>
		/// Hands the module named pModuleName to pOnLoaded. The first request loads the
		/// module's scene (additively) and waits until it is loaded and has run a frame;
		/// every later request, from any state, gets the same module at once.
		/// </summary>
		protected IEnumerable LoadOrGetModule<T>(string pModuleName, Action<T> pOnLoaded) where T : ApplicationModule
		{
			ApplicationModule module;
			if (!modules.TryGetValue(pModuleName, out module) || module == null)
			{
				modules.Remove(pModuleName);
				module = FindModule<T>(SceneManager.GetSceneByName(pModuleName));

				if (module == null)
				{
					AsyncOperation operation = SceneManager.LoadSceneAsync(pModuleName, LoadSceneMode.Additive);
					while (operation != null && !operation.isDone)
					{
						yield return null;
					}
					yield return null;
					module = FindModule<T>(SceneManager.GetSceneByName(pModuleName));
				}

				if (module == null)
				{
					Debug.LogError(string.Format("Module scene {0} holds no {1}", pModuleName, typeof(T).Name));
					yield break;
				}
				modules[pModuleName] = module;
			}

			T typed = module as T;
			if (typed == null)
			{
				Debug.LogError(string.Format("Module {0} is a {1}, not a {2}", pModuleName, module.GetType().Name, typeof(T).Name));
				yield break;
			}

			if (pOnLoaded != null)
			{
				pOnLoaded(typed);
			}
		}

		private static T FindModule<T>(Scene pScene) where T : ApplicationModule
		{
			if (!pScene.IsValid() || !pScene.isLoaded)
			{
				return null;
			}

			GameObject[] roots = pScene.GetRootGameObjects();
			for (int i = 0; i < roots.Length; i++)
			{
				T module = roots[i].GetComponent<T>();
				if (module != null)
				{
					return module;
				}
			}
			for (int i = 0; i < roots.Length; i++)
			{
				T module = roots[i].GetComponentInChildren<T>(true);
				if (module != null)
				{
					return module;
				}
			}
			return null;
		}
	}
}
