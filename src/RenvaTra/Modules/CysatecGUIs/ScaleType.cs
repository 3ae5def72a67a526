using UnityEngine;


namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// Different scaling methods for our menu elements.
    /// </summary>
    public enum ScaleType
    {
        /// <summary>
        /// No change, with factor of 1.
        /// </summary>
        NONE,
        /// <summary>
        /// Linear scaling, a = F * d
        /// </summary>
        LINEAR,
        /// <summary>
        /// Exponential scaling, a = F * Mathf.Exp(d)
        /// </summary>
        EXPONENTIAL,
        /// <summary>
        /// Inverse square scaling, a = F / (d * d)
        /// </summary>
        INV_SQUARE,
        /// <summary>
        /// Spherical scaling, a = Mathf.Sqrt(F * F - d * d)
        /// </summary>
        SPHERICAL,

    }
}
