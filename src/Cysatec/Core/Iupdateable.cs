using UnityEngine;

namespace Cysatec.Core
{
    /// <summary>
    /// Represents an updatable interface.
    /// </summary>
    /// <typeparam name="T">The type of parameter to pass when updating.</typeparam>
    public interface IUpdateable<T>
    {
        /// <summary>
        /// A class can implement this once per T to accept several parameter types.
        /// </summary>
        void UpdateWith(T param);
    }
}
