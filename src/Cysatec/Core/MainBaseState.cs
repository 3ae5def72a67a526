/*
 * Base state for the game's menus and screens that share one game camera and one HUD camera.
 * PreloadRoutine fetches the GUI and game modules. Update adjusts render resolution to the frame
 * rate or to the saved quality setting, and shows queued unlock popups one at a time. The save
 * data, settings, unlock collection, shared unlock list and language must be set through the Set
 * methods before Update runs, because Update reads the settings and the unlock list every frame.
 * The render textures and quality values are static, so every state instance shares them and each
 * rebuild replaces the previous textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenvaTra;
using RenvaTra.Applications;
using RenvaTra.StoryTellers;
using RenvaTra.ViewCollections;
using Cysatec.Core.SaveSystem;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.Modules.CysatecGames;
using Cysatec.Core.Unlockables;
using Cysatec.Application;

namespace Cysatec.Core
{
	public class MainBaseState : ApplicationState
	{
		/// <summary>
		/// Static, so states that follow each other reuse and replace the same game and HUD targets
		/// rather than each keeping their own.
		/// </summary>
		protected static RenderTexture gameRenderTexture;
		protected static RenderTexture hudRenderTexture;
		public RawImage gameScreen;
		public RawImage hudScreen;
		public Canvas loadOverlayCanvas;
		protected SaveData saveData;
		protected SaveDataSettings saveSettings;
		protected SaveDataCollectables saveCollectables;
		protected CysatecGUI guiModule;
		protected CysatecGame gameModule;
		protected UnlockableMasterCollection unlockableCollection;
		protected List<string> unlockBuffer;
		protected LanguageSettings languageSettings;
		/// <summary>
		/// Counts PreloadRoutine calls across all instances; one-time setup runs only when it is 1.
		/// </summary>
		protected static int instanceCount;

		private int LagCommander;

		private UnlockView unlockPopupView;
		/// <summary>
		/// Set to -1 until SetupRendering first runs; the first screen size is then cached and
		/// reused by every later rebuild.
		/// </summary>
		private static int screenWidth = -1;
		private static int screenHeight = -1;

		/// <summary>
		/// Frames left before automatic quality may change again; static, so the countdown carries
		/// over between states.
		/// </summary>
		private static int qualityChangeCooldown = 100;
		/// <summary>
		/// Current render scale in the 0.3 to 1.0 range used by Update; static so a new state
		/// starts at the last chosen scale.
		/// </summary>
		private static float quality = 1.0f;
		private static bool hasRaisedQuality;

		public MainBaseState()
		{
		}

		/// <summary>
		/// Iterator that the application steps through while the state loads; the module callbacks
		/// assign the fields before guiModule is read below.
		/// </summary>
		public override IEnumerable PreloadRoutine()
		{
			instanceCount++;

			yield return LoadOperationMessage.DO_PRELOAD_STATE;

			yield return LoadOrGetModule<CysatecGUI>("CysatecGUI", delegate(CysatecGUI guiModule)
			{
				this.guiModule = guiModule;
			});
			yield return LoadOrGetModule<CysatecGame>("CysatecGame", delegate(CysatecGame gameModule)
			{
				this.gameModule = gameModule;
			});

			// Only the first preload localizes every LocalizeText under the GUI root (including
			// inactive ones) and disables screen sleep (-1 is Unity's never-sleep value).
			if(instanceCount == 1)
			{
				LocalizeText[] localizeTexts = guiModule.root.GetComponentsInChildren<LocalizeText>(true);

				for (int i = 0; i < localizeTexts.Length; i++)
				{
					localizeTexts[i].UpdateWith(languageSettings);
				}

				Screen.sleepTimeout = -1;
			}

			// Throws InvalidCastException if the "Unlock" view is not an UnlockView; a missing
			// view leaves the field null and Update fails once an unlock is queued.
			unlockPopupView = (UnlockView) guiModule.root.GetView("Unlock");
		}

		public override void Update()
		{
			base.Update();

			int i;
			float dummy;

			if(LagCommander > 0)
			{
				for (i = 1; i <= LagCommander; i++)
				{
					dummy = Mathf.Sin(i) * Mathf.Sin(i + 2);
					dummy = Mathf.Sqrt(dummy);
					dummy *= dummy;
				}
			}

			float qualityMin = 0.3f;
			float qualityMax = 1.0f;

			// Automatic mode steps quality by 0.1 at most once every 100 frames. At 20 fps with
			// quality 1.0 it drops to 0.9; at 30 fps with quality 0.9 it rises back to 1.0. At
			// exactly 27.5 fps neither branch runs, so the check repeats the next frame.
			if(saveSettings.automaticQuality == true)
			{
				if (qualityChangeCooldown > 0) qualityChangeCooldown--;
				else
				{
					float qualityIncrement = 0.1f;
					float fpsCut = 27.5f;
					int cooldown = 100;

					if (Main.fps < fpsCut)
					{
						qualityChangeCooldown = cooldown;
						// The clamp keeps the scale at or above 0.3. Once the clamped value stops
						// changing, the rebuild is skipped.
						float qualityNext = Mathf.Clamp(quality - qualityIncrement, qualityMin, qualityMax);

						if(quality != qualityNext)
						{
							quality = qualityNext;
							SetupRendering(quality);
						}
					}
					else if (Main.fps > fpsCut && quality != qualityMax)
					{
						hasRaisedQuality = true;
						qualityChangeCooldown = cooldown;
						float qualityNext = Mathf.Clamp(quality + qualityIncrement, qualityMin, qualityMax);
						if(quality != qualityNext)
						{
							quality = qualityNext;
							SetupRendering(quality);
						}
					}
				}
			}
			else
			{
				hasRaisedQuality = false;
				qualityChangeCooldown = 100;
				// Manual mode maps the saved 0 to 1 setting onto 0.3 to 1.0. For example, a
				// setting of 0.5 gives 0.65. The cooldown is reset so that switching to automatic
				// waits 100 frames before the first change.
				float qualityNext = Mathf.Lerp(qualityMin, qualityMax, saveSettings.quality);
				if(quality != qualityNext)
				{
					quality = qualityNext;
					SetupRendering(quality);
				}
			}

			// Rebuilds if any target is missing. This covers the first frame and views or cameras
			// that have lost their texture.
			if (gameRenderTexture == null ||
			    gameScreen.texture == null ||
			    gameModule.root.camera.targetTexture == null) SetupRendering(quality);

			// Pops from the front of the shared list only while no popup is showing, so unlocks
			// appear one at a time in the order they were added.
			if(unlockBuffer.Count > 0)
			{
				if (!unlockPopupView.bShowingUnlock)
				{
					unlockPopupView.ShowUnlock(unlockableCollection, unlockBuffer[0], languageSettings);
					unlockBuffer.RemoveAt(0);
				}
			}
		}

		public virtual void OnGUI()
		{
		}

		public void SetSaveData(SaveData data)
		{
			saveData = data;
		}

		public void SetSaveDataSettings(SaveDataSettings data)
		{
			saveSettings = data;
		}

		public void SetSaveDataCollectables(SaveDataCollectables data)
		{
			saveCollectables = data;
		}

		public void SetUnlockableCollection(UnlockableMasterCollection unlocks)
		{
			unlockableCollection = unlocks;
		}

		public void SetUnlockBuffer(List<string> unlockBuffer)
		{
			this.unlockBuffer = unlockBuffer;
		}

		public void SetLanguage(LanguageSettings langData)
		{
			languageSettings = langData;
		}

		/// <summary>
		/// This function sets up the render textures and sets the Game and HUD cameras
		/// to the proper textures. This allows us to make appropriate resolution render
		/// targets based on current quality mode and keep the HUD always up to date.
		/// </summary>
		/// <param name="quality">The Quality from 0-1. Multiplies the native resolution by the quality setting.</param>
		protected void SetupRendering(float quality)
		{
			// Clear the targets first...
			gameModule.root.camera.targetTexture = null;
			gameModule.root.backdropCamera.targetTexture = null;
			guiModule.hudRoot.camera.targetTexture = null;

			// With a cached 1920x1080 screen and quality 0.65, the game target is 1248x702 while
			// the HUD target stays 1920x1080.
			quality = Mathf.Clamp01(quality);

			Debug.Log("<color=Magenta>### Initializing Render Targets ###</color>");

			if (screenWidth == -1)
			{
				screenWidth = Screen.width;
				screenHeight = Screen.height;
				Debug.Log(string.Format("<color=cyan>Screen Width:{0}</color>", screenWidth));
				Debug.Log(string.Format("<color=cyan>Screen Height:{0}</color>", screenHeight));
			}

			// GAME RENDER TEXTURE
			if (gameRenderTexture != null)
			{
				gameModule.root.camera.targetTexture = null;
				gameRenderTexture.DiscardContents();
				gameRenderTexture.Release();
				UnityEngine.Object.Destroy(gameRenderTexture);
			}

			float qual = quality;

			int width = Mathf.RoundToInt(screenWidth * qual);
			int height = Mathf.RoundToInt(screenHeight * qual);
			gameRenderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.Default);
			gameRenderTexture.depth = 24;
			gameRenderTexture.antiAliasing = 1;
			gameRenderTexture.autoGenerateMips = false;
			gameRenderTexture.useMipMap = false;
			gameRenderTexture.filterMode = FilterMode.Bilinear;
			gameRenderTexture.anisoLevel = 1;
			gameRenderTexture.name = "Game Render Target";
			gameRenderTexture.wrapMode = TextureWrapMode.Clamp;
			gameRenderTexture.Create();

			gameModule.root.camera.targetTexture = gameRenderTexture;
			// The backdrop camera draws into the same target as the main game camera.
			gameModule.root.backdropCamera.targetTexture = gameRenderTexture;
			gameScreen.texture = gameRenderTexture;

			// HUD Render Texture
			if (hudRenderTexture != null)
			{
				guiModule.hudRoot.camera.targetTexture = null;
				hudRenderTexture.DiscardContents();
				hudRenderTexture.Release();
				UnityEngine.Object.Destroy(hudRenderTexture);
			}

			// The HUD always renders at the cached full resolution with point filtering and no
			// depth buffer, so the quality scale never affects it.
			hudRenderTexture = new RenderTexture(screenWidth, screenHeight, 0, RenderTextureFormat.Default);
			hudRenderTexture.depth = 0;
			hudRenderTexture.antiAliasing = 1;
			hudRenderTexture.autoGenerateMips = false;
			hudRenderTexture.useMipMap = false;
			hudRenderTexture.filterMode =  FilterMode.Point;
			hudRenderTexture.anisoLevel = 1;
			hudRenderTexture.name = "HUD Render Target";
			hudRenderTexture.wrapMode = TextureWrapMode.Clamp;
			hudRenderTexture.Create();
			guiModule.hudRoot.camera.targetTexture = hudRenderTexture;
			hudScreen.texture = hudRenderTexture;
		}
	}
}
