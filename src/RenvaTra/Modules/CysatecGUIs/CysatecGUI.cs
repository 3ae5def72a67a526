using RenvaTra.Applications;
using RenvaTra.ViewCollections;

namespace RenvaTra.Modules.CysatecGUIs
{
	public class CysatecGUI : ApplicationModule
	{
		/// <summary>
		/// The menus and overlays.
		/// </summary>
		public ViewCollection root
		{
			get
			{
				return this.sceneRoots[0] as ViewCollection;
			}
		}

		/// <summary>
		/// The HUD, rendered by its own camera.
		/// </summary>
		public ViewCollection hudRoot
		{
			get
			{
				return this.sceneRoots[1] as ViewCollection;
			}
		}
	}
}
