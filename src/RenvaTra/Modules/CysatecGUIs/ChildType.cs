using UnityEngine;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// The type of item that can be stored as a child in a 3DItem.
    /// </summary>
    public enum ChildType
    {
        /// <summary>
        /// The names match UnlockType but the numbers differ (SKIN is 1 here, 2 there), so casting
        /// between the two enums maps items wrongly.
        /// </summary>
        DECAL,
        SKIN,
        CALLSIGN,
        MISSION,
    }
}
