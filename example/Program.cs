using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RenvaTra.ViewCollections;

namespace Example
{
	/// <summary>
	/// The engine player's part: loads the Boot scene (whose Main starts the game), runs frames,
	/// takes typed lines as the player's touches and tilts, and prints the open screens and their texts.
	///   tap NAME            click the active button or toggle on the object NAME
	///   press NAME          pointer down on the object NAME (held buttons: boost, roll)
	///   release NAME        pointer up on the object NAME
	///   drag NAME DX [DY]   a finger on the object NAME moved by DX, DY pixels over half a second, then lifted
	///                       (a list: items are 400 pixels apart, "drag SnapScrollRect -400" brings the next one)
	///   slide NAME VALUE    set the slider on (or under) the object NAME
	///   tilt X Y Z          the device's acceleration
	///   wait SECONDS [FPS]  let time pass (at 60 frames a second, or FPS)
	///   quit
	/// </summary>
	public static class Program
	{
		private const float frameTime = 1f / 60f;

		private static string shownNames = "";
		private static string shownListing = "";
		private static string shownRender = "";
		private static string shownLook = "";

		public static int Main(string[] args)
		{
			SceneManager.LoadScene("Boot");
			Settle(15f);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line);
				if (line == "quit")
				{
					break;
				}
				try
				{
					Command(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
			}
			Application.Quit();
			return 0;
		}

		private static void Command(string line)
		{
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();

			switch (verb)
			{
				case "tap":
					if (!Tap(rest))
					{
						Console.WriteLine("no active button named " + rest);
					}
					Settle(5f);
					break;
				case "press":
				case "release":
					if (!Pointer(rest, verb == "press"))
					{
						Console.WriteLine("nothing to " + verb + " named " + rest);
					}
					Settle(0.5f);
					break;
				case "slide":
					int last = rest.LastIndexOf(' ');
					if (last < 0 || !Slide(rest.Substring(0, last).Trim(), Number(rest.Substring(last + 1))))
					{
						Console.WriteLine("no active slider: " + rest);
					}
					Settle(0.5f);
					break;
				case "tilt":
					string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length != 3)
					{
						Console.WriteLine("tilt needs x y z");
						break;
					}
					Input.SetAcceleration(new Vector3(Number(parts[0]), Number(parts[1]), Number(parts[2])));
					Settle(0.5f);
					break;
				case "drag":
					string[] drag = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (drag.Length < 2 || !Drag(drag[0], Number(drag[1]), drag.Length > 2 ? Number(drag[2]) : 0f))
					{
						Console.WriteLine("drag needs the name of a list (or other object that takes a finger) and DX [DY]");
					}
					RunFrames(1.5f); // a list snaps to the nearest item
					Settle(5f);
					break;
				case "wait":
					string[] wait = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					RunFrames(Number(wait[0]), wait.Length > 1 ? 1f / Number(wait[1]) : frameTime);
					break;
				default:
					Console.WriteLine("commands: tap NAME, press NAME, release NAME, drag NAME DX [DY], slide NAME VALUE, tilt X Y Z, wait SECONDS [FPS], quit");
					return;
			}
			PrintScreens();
		}

		private static float Number(string text)
		{
			return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		// Runs frames until the open screens have stayed the same for a second (at most maxSeconds).
		private static void Settle(float maxSeconds)
		{
			int still = 0;
			int frames = Mathf.CeilToInt(maxSeconds / frameTime);
			for (int i = 0; i < frames && still < 60; i++)
			{
				string before = shownNames;
				Frame();
				still = shownNames == before ? still + 1 : 0;
			}
		}

		private static void RunFrames(float seconds, float deltaTime = frameTime)
		{
			int frames = Mathf.CeilToInt(seconds / deltaTime);
			for (int i = 0; i < frames; i++)
			{
				Frame(deltaTime);
			}
		}

		// One frame; the screens are printed whenever another set of them opens.
		private static void Frame(float deltaTime = frameTime)
		{
			Application.RunFrame(deltaTime);
			PrintRender();
			PrintLook();
			List<View> views = OpenViews();
			string names = Names(views);
			if (names != shownNames)
			{
				shownNames = names;
				if (views.Count > 0)
				{
					Print(views);
				}
			}
		}

		// After a command: the screens, unless just printed as they are.
		private static void PrintScreens()
		{
			List<View> views = OpenViews();
			shownNames = Names(views);
			if (Listing(views) != shownListing)
			{
				Print(views);
			}
		}

		// The size the game is drawn at (it follows the quality setting), whenever it changes.
		private static void PrintRender()
		{
			Cysatec.Core.Main main = UnityEngine.Object.FindObjectOfType<Cysatec.Core.Main>();
			Texture drawn = main == null || main.gameScreen == null ? null : main.gameScreen.texture;
			string render = drawn == null ? "" : drawn.width + "x" + drawn.height;
			if (render != shownRender)
			{
				shownRender = render;
				if (render.Length > 0)
				{
					Console.WriteLine("[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "s] game drawn at " + render);
				}
			}
		}

		// The plane's skin and decals (what the customisation menus preview and equip), whenever they change.
		private static void PrintLook()
		{
			RenvaTra.Modules.CysatecGames.GameRoot game = UnityEngine.Object.FindObjectOfType<RenvaTra.Modules.CysatecGames.GameRoot>();
			RenvaTra.Modules.CysatecGames.PlayerVehicle plane = game == null ? null : game.vehicle;
			string look = plane == null ? "" : "skin " + Worn(plane.BaseMesh) + ", tail decal " + Worn(plane.TailfinDecalMesh)
				+ ", wing decal " + Worn(plane.WingDecalMesh);
			if (look != shownLook)
			{
				shownLook = look;
				if (look.Length > 0)
				{
					Console.WriteLine("[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "s] plane: " + look);
				}
			}
		}

		private static string Worn(Renderer mesh)
		{
			if (mesh == null || !mesh.gameObject.activeInHierarchy || mesh.sharedMaterial == null)
			{
				return "none";
			}
			return mesh.sharedMaterial.name;
		}

		private static void Print(List<View> views)
		{
			shownListing = Listing(views);
			Console.Write("[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "s] " + shownListing);
		}

		private static string Names(List<View> views)
		{
			StringBuilder names = new StringBuilder();
			foreach (View view in views)
			{
				names.Append(view.name).Append(' ');
			}
			return names.ToString();
		}

		private static string Listing(List<View> views)
		{
			StringBuilder text = new StringBuilder();
			text.Append("screens:");
			if (views.Count == 0)
			{
				text.Append(" none");
			}
			text.AppendLine();
			foreach (View view in views)
			{
				text.Append("  ").AppendLine(view.name);
				foreach (Text label in view.GetComponentsInChildren<Text>(false))
				{
					if (!string.IsNullOrEmpty(label.text))
					{
						text.Append("    ").Append(label.name).Append(": ").AppendLine(label.text.Replace("\n", " / "));
					}
				}
				foreach (Transform mark in view.GetComponentsInChildren<Transform>(false))
				{
					if (mark.name == "NewIcon" || mark.name == "LockIcon")
					{
						text.Append("    ").Append(mark.name == "NewIcon" ? "new: " : "locked: ").AppendLine(Label(mark.parent));
					}
				}
				foreach (RenvaTra.Modules.CysatecGUIs.SnapScrollRect list in view.GetComponentsInChildren<RenvaTra.Modules.CysatecGUIs.SnapScrollRect>(false))
				{
					Transform centred = Centred(list);
					if (centred != null)
					{
						text.Append("    selected: ").AppendLine(Label(centred));
					}
				}
				foreach (Toggle toggle in view.GetComponentsInChildren<Toggle>(false))
				{
					text.Append("    ").Append(toggle.name).Append(": ").AppendLine(toggle.isOn ? "on" : "off");
				}
				foreach (Slider slider in view.GetComponentsInChildren<Slider>(false))
				{
					text.Append("    ").Append(slider.transform.parent.name).Append(": ")
						.AppendLine(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
				}
			}
			return text.ToString();
		}

		// What names an object on screen: its first text (a list item's title), or else its name.
		private static string Label(Transform item)
		{
			foreach (Text label in item.GetComponentsInChildren<Text>(false))
			{
				if (!string.IsNullOrEmpty(label.text))
				{
					return label.text;
				}
			}
			return item.name;
		}

		// The item of a list that is nearest the list's centre.
		private static Transform Centred(RenvaTra.Modules.CysatecGUIs.SnapScrollRect list)
		{
			Transform content = list.transform.Find("Content");
			Transform best = null;
			float bestDistance = float.MaxValue;
			for (int i = 0; content != null && i < content.childCount; i++)
			{
				RectTransform item = content.GetChild(i) as RectTransform;
				if (item == null || !item.gameObject.activeSelf)
				{
					continue;
				}
				float distance = (item.anchoredPosition - list.contentCenter).magnitude;
				if (distance < bestDistance)
				{
					best = item;
					bestDistance = distance;
				}
			}
			return best;
		}

		// The views that are open: active, under the roots of the loaded scenes.
		private static List<View> OpenViews()
		{
			List<View> views = new List<View>();
			foreach (GameObject root in Roots())
			{
				foreach (View view in root.GetComponentsInChildren<View>(false))
				{
					views.Add(view);
				}
			}
			return views;
		}

		private static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				if (scene.isLoaded)
				{
					roots.AddRange(scene.GetRootGameObjects());
				}
			}
			return roots;
		}

		// The first active object of that name (or path end, "Parent/Child").
		private static Transform Find(string name)
		{
			foreach (GameObject root in Roots())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
				{
					if (Named(t, name))
					{
						return t;
					}
				}
			}
			return null;
		}

		private static bool Named(Transform t, string path)
		{
			string[] names = path.Split('/');
			for (int i = names.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != names[i])
				{
					return false;
				}
				t = t.parent;
			}
			return true;
		}

		// A tap: the click of the button or toggle there (they ignore it when not interactable).
		private static bool Tap(string name)
		{
			foreach (GameObject root in Roots())
			{
				foreach (Selectable control in root.GetComponentsInChildren<Selectable>(false))
				{
					IPointerClickHandler clickable = control as IPointerClickHandler;
					if (clickable != null && Named(control.transform, name) && control.IsInteractable())
					{
						clickable.OnPointerClick(new PointerEventData(EventSystem.current));
						return true;
					}
				}
			}
			return false;
		}

		private static bool Pointer(string name, bool down)
		{
			bool any = false;
			foreach (GameObject root in Roots())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
				{
					if (!Named(t, name))
					{
						continue;
					}
					foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
					{
						if (down && behaviour is IPointerDownHandler)
						{
							((IPointerDownHandler)behaviour).OnPointerDown(new PointerEventData(EventSystem.current));
							any = true;
						}
						else if (!down && behaviour is IPointerUpHandler)
						{
							((IPointerUpHandler)behaviour).OnPointerUp(new PointerEventData(EventSystem.current));
							any = true;
						}
					}
					if (any)
					{
						return true;
					}
				}
			}
			return false;
		}

		// A finger put on the object NAME (its pointer-down handler), moved by dx, dy a little each frame
		// over at least half a second, then lifted.
		private static bool Drag(string name, float dx, float dy)
		{
			MonoBehaviour target = null;
			foreach (GameObject root in Roots())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
				{
					if (target == null && Named(t, name))
					{
						foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
						{
							if (target == null && behaviour is IPointerDownHandler)
							{
								target = behaviour;
							}
						}
					}
				}
			}
			if (target == null)
			{
				return false;
			}

			Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Touch finger = new Touch();
			finger.position = start;
			finger.phase = TouchPhase.Began;
			Input.SetTouches(finger);
			((IPointerDownHandler)target).OnPointerDown(new PointerEventData(EventSystem.current));
			int frames = Mathf.Max(30, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) / 3f));
			for (int i = 1; i <= frames; i++)
			{
				finger.position = start + new Vector2(dx, dy) * ((float)i / frames);
				finger.phase = TouchPhase.Moved;
				Input.SetTouches(finger);
				Frame();
			}
			if (target is IPointerUpHandler)
			{
				((IPointerUpHandler)target).OnPointerUp(new PointerEventData(EventSystem.current));
			}
			Input.SetTouches();
			return true;
		}

		private static bool Slide(string name, float value)
		{
			Transform holder = Find(name);
			Slider slider = holder == null ? null : holder.GetComponentInChildren<Slider>(false);
			if (slider == null || !slider.IsInteractable())
			{
				return false;
			}
			slider.value = value;
			return true;
		}
	}
}
