using System;
using System.Collections;
using System.Collections.Generic;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenvaTra.Applications
{
	/// <summary>
	/// The root of a scene. It validates every PVMonoBehaviour below it, inactive ones
	/// included, when it is validated itself (on load), so that its views and entities are
	/// ready before any state uses them. Dispose unloads its scene.
	/// </summary>
	public abstract class SceneRoot : PVMonoBehaviour, IDisposableObject
	{
		public bool isDisposed { get; private set; }

		protected override void OnValidation(OperationResultHandler pHandler)
		{
			PVMonoBehaviour[] behaviours = GetComponentsInChildren<PVMonoBehaviour>(true);
			for (int i = 0; i < behaviours.Length; i++)
			{
				if (behaviours[i] == this)
				{
					continue;
				}
				// as with Awake, one element that throws doesn't keep the others from being validated
				try
				{
					behaviours[i].Validate(pHandler);
				}
				catch (Exception e)
				{
					Debug.LogException(e, behaviours[i]);
				}
			}

			OnValidateSceneRoot(pHandler);
		}

		protected abstract void OnValidateSceneRoot(OperationResultHandler pHandler);

		protected abstract void OnDisposeSceneRoot();

		/// <summary>
		/// Disposes the root and the disposable behaviours in its scene, then unloads the scene.
		/// </summary>
		public void Dispose()
		{
			if (isDisposed)
			{
				return;
			}

			OnDisposeSceneRoot();
			isDisposed = true;

			Scene scene = gameObject.scene;
			GameObject[] roots = scene.IsValid() && scene.isLoaded ? scene.GetRootGameObjects() : new GameObject[] { gameObject };
			for (int r = 0; r < roots.Length; r++)
			{
				MonoBehaviour[] behaviours = roots[r].GetComponentsInChildren<MonoBehaviour>(true);
				for (int i = 0; i < behaviours.Length; i++)
				{
					IDisposable disposable = behaviours[i] as IDisposable;
					if (disposable != null && behaviours[i] != null)
					{
						disposable.Dispose();
					}
				}
			}

			if (scene.IsValid() && scene.isLoaded && SceneManager.sceneCount > 1)
			{
				SceneManager.UnloadSceneAsync(scene);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void MakeActiveScene()
		{
			SceneManager.SetActiveScene(gameObject.scene);
		}

		/// <summary>
		/// Hands the T of the loaded scene pSceneName to pOnLoaded, loading the scene first
		/// when no such scene holds a T that is not disposed. Yield it from a ChainReaction.
		/// </summary>
		public static IEnumerable LoadOrGet<T>(string pSceneName, bool pAdditive, Action<T> pOnLoaded) where T : SceneRoot
		{
			T root = FindLoaded<T>(pSceneName);

			if (root == null)
			{
				AsyncOperation operation = SceneManager.LoadSceneAsync(pSceneName, pAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
				while (operation != null && !operation.isDone)
				{
					yield return null;
				}
				root = FindLoaded<T>(pSceneName);
			}

			if (root == null)
			{
				Debug.LogError(string.Format("Scene {0} holds no {1}", pSceneName, typeof(T).Name));
				yield break;
			}

			if (pOnLoaded != null)
			{
				pOnLoaded(root);
			}
		}

		private static T FindLoaded<T>(string pSceneName) where T : SceneRoot
		{
			for (int s = 0; s < SceneManager.sceneCount; s++)
			{
				Scene scene = SceneManager.GetSceneAt(s);
				if (!scene.isLoaded || scene.name != pSceneName)
				{
					continue;
				}

				GameObject[] roots = scene.GetRootGameObjects();
				for (int r = 0; r < roots.Length; r++)
				{
					T[] found = roots[r].GetComponentsInChildren<T>(true);
					for (int i = 0; i < found.Length; i++)
					{
						if (!found[i].isDisposed)
						{
							return found[i];
						}
					}
				}
			}
			return null;
		}
	}
}
