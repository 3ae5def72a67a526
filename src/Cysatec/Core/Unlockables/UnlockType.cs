using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// Types of unlockables in the game.
    /// </summary>
    public enum UnlockType
    {
        DECAL,
        WINGDECAL,
        SKIN,
        CALLSIGN,

        MISSION,

        /// <summary>
        /// Values follow declaration order, so adding a member above UNDEFINED shifts its number.
        /// </summary>
        UNDEFINED,
    }
}
