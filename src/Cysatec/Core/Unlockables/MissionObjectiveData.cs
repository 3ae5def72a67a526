using System;
using System.Collections.Generic;
using UnityEngine;
using RenvaTra.Modules.CysatecGames;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// Messages a mission shows at given checkpoints.
    /// </summary>
    public class MissionObjectiveData : ScriptableObject
    {
        [Serializable]
        public class Objective
        {
            /// <summary>Shown when this many checkpoints have been hit.</summary>
            public int checkpointIndex;
            /// <summary>Cleared when this many checkpoints have been hit (0: never tracked).</summary>
            public int clearOnIndex;
            public bool isMissileLock;
            public MissionRoot.GameMessageTypes msgType;
            /// <summary>Localisation key.</summary>
            public string Message = string.Empty;
            public float displayDuration;
        }

        public List<Objective> Objectives = new List<Objective>();
    }
}
