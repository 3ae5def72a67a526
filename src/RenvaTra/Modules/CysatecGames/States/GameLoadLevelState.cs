using System.Collections;
using System;

using UnityEngine;

using RenvaTra.Applications;
using Cysatec.Core.Unlockables;

namespace RenvaTra.Modules.CysatecGames.States
{
    /// <summary>
    ///     Sequence to load the scenes required to begin a mission.
    /// </summary>
    public class GameLoadLevelState : SequentialBaseState
    {
        // The mission to begin.
        MissionDefinition missionDefinition;
        // The index of the mission to begin.
        int levelIndex;
        Action OnLoadComplete;

        public GameLoadLevelState(MissionDefinition mission, int levelIndex, Action onLoadComplete) 
        {
            missionDefinition = mission;
            OnLoadComplete = onLoadComplete;
            this.levelIndex = levelIndex;
        }

        /// <summary>
        /// The menu and previous environment are disposed before the new environment loads, and the
        /// old mission before the new mission loads. OnLoadComplete runs only after both loads have
        /// been waited on, and a null callback throws here.
        /// </summary>
        protected override IEnumerable Sequence() 
        {
            if(root.mainMenuScene != null && !root.mainMenuScene.isDisposed)
            {
                root.mainMenuScene.Dispose();
            }

            if(root.currentEnvironment != null && !root.currentEnvironment.isDisposed)
            {
                root.currentEnvironment.Dispose();
            }

            // Load the scene containing the graphics of the mission.
            yield return SceneRoot.LoadOrGet<EnvironmentRoot>(missionDefinition.LevelInfo.environmentScene, true, (EnvironmentRoot environment) => 
            {
                root.currentEnvironment = environment;
                root.currentEnvironment.MakeActiveScene();
            });

            if(root.currentMission != null && !root.currentMission.isDisposed)
            {
                root.currentMission.Dispose();
            }
            
            // Load the scene containing the mission logic.
            yield return SceneRoot.LoadOrGet<MissionRoot>(missionDefinition.LevelInfo.missionScene, true, (MissionRoot mission) => 
            {
                 // Tell the scene root the current mission.
                root.currentMission = mission;

                // Assign the vehicle to the mission.
                root.vehicle.AssignMission(mission);
                root.vehicle.MissionBeginIdle();

                // Assign the vehicle as the player in the mission.
                mission.player = root.vehicle;

                // The game modes read levelIndex and missionDefinition from root.currentMission.
                mission.levelIndex = levelIndex;
                mission.missionDefinition = missionDefinition;
            });

            OnLoadComplete.Invoke();
        }
    }
}
