using RenvaTra.Modules.CysatecGames;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// A campaign or free-play mission. Scores are points, seconds (Checkpoints, lower is better)
    /// or an accuracy ratio (Formation), as its missionType reads them.
    /// </summary>
    public class MissionDefinition : UnlockableDefinition
    {
        public LevelInfo LevelInfo;
        public MissionType missionType = MissionType.None;

        public float bronzeScore;
        public float silverScore;
        public float goldScore;
        public float timeToBeat;
        public int timeBonus;

        public string climateText = string.Empty;
        public string pointType = string.Empty;
        /// <summary>Format pattern: {0} is the player's call sign.</summary>
        public string missionDesc = string.Empty;
    }
}
