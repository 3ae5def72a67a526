/*
 * Serializable pair of scene names, one for a mission and one for its environment, so Unity can
 * serialize it with the objects that hold it.
 */
using Cysatec.DataStructures;
using Cysatec.GAP;
using RenvaTra.Applications;
using RenvaTra.Audio;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGames.DataRecorders;
using RenvaTra.Modules.CysatecGames.GAP;
using RenvaTra.Modules.CysatecGames.States;
using My.CustomEffects;
using System;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
    [Serializable]
    public class LevelInfo
    {
        public string missionScene;
        public string environmentScene;

        /// <summary>
        /// Stores both names as given, with no check for null or empty.
        /// </summary>
        public LevelInfo(string missionScene, string environmentScene)
        {
            this.missionScene = missionScene;
            this.environmentScene = environmentScene;
        }
    }
}
