using UnityEngine;

namespace RenvaTra.Applications
{
	/// <summary>
	/// A module of the application: the root object of a module scene, holding the
	/// scene roots the module is made of, in order. Loaded once by ApplicationState.LoadOrGetModule
	/// and shared by every state.
	/// </summary>
	public class ApplicationModule : MonoBehaviour
	{
		public SceneRoot[] sceneRoots;
	}
}
