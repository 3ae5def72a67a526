using UnityEngine;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// Represents an object that can be identified by its unlock name.
    /// </summary>
    public interface Iidentifiable
    {
        /// <summary>
        /// Returns the constant string, used in model internal dictionaries and external navigation
        /// </summary>
        string GetUnlockName();
    }
}
