using UnityEngine;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// The direction of scrolling.
    /// </summary>
    public enum ScrollDir
    {
        /// <summary>
        /// HORIZONTAL is value 0, so it is the default direction.
        /// </summary>
        HORIZONTAL,
        VERTICAL,
    }
}
