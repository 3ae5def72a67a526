using UnityEngine;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// The type of position alteration this object should perform. 
    /// </summary>
    public enum AlterPositionType
    {
        /// <summary>
        /// NONE is value 0, so a default or unset field performs no alteration.
        /// </summary>
        NONE,
        /// <summary>
        /// Use this enumeration to spherically align the child objects with the center.
        /// </summary>
        SPHERICAL,
    }
}
