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
	///   slide NAME VALUE    set the slider on (or under) the object NAME
	///   tilt X Y Z          the device's acceleration
	///   wait SECONDS        let time pass
	///   quit
	/// </summary>
	public static class Program
	{
		private const float frameTime = 1f / 60f;

		private static string shownNames = "";
		private static string shownListing = "";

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
				case "wait":
					RunFrames(Number(rest));
					break;
				default:
					Console.WriteLine("commands: tap NAME, press NAME, release NAME, slide NAME VALUE, tilt X Y Z, wait SECONDS, quit");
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

		private static void RunFrames(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / frameTime);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// One frame; the screens are printed whenever another set of them opens.
		private static void Frame()
		{
			Application.RunFrame(frameTime);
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
