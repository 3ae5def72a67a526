using System;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{

    [Serializable]
    public struct MissionCompleteData
    {
        public int levelIndex;
        public float score;
        public int bonus;
        public int badgeLevel;
        public float goldScore;
        public MissionType type;
    }

    public enum MissionType
    {
        Accuracy,
        Formation,
        Checkpoints,
        Stealth,
        Tutorial,
        FreePlay,
        None
    }
}
