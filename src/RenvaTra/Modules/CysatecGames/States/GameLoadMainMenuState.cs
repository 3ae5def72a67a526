/*
 * Switches the player vehicle to menu idling, disposes any existing main menu root, then loads or
 * fetches MainMenuScene, stores its root on root.mainMenuScene and makes it the active scene
 * before running the completion callback.
 */
using System.Collections;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using RenvaTra.Applications;

namespace RenvaTra.Modules.CysatecGames.States
{
    public class GameLoadMainMenuState : SequentialBaseState
    {
        private Action onLoadComplete;

        public GameLoadMainMenuState(Action OnLoadComplete) 
        {
            this.onLoadComplete = OnLoadComplete;
        }

        protected override IEnumerable Sequence() 
        {
            // Tell the player to simulate flying in the background.
            root.vehicle.MenuIdle();

            if(root.mainMenuScene != null && !root.mainMenuScene.isDisposed)
            {
                root.mainMenuScene.Dispose();
            }

            yield return SceneRoot.LoadOrGet<MainMenuRoot>("MainMenuScene", true, (MainMenuRoot mainMenu) => 
            {
                root.mainMenuScene = mainMenu;
                root.mainMenuScene.MakeActiveScene();
            });
            // Runs only after the load yield finishes, so the callback already sees the new main
            // menu root in place.
            onLoadComplete();
        }
    }
}
