using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// A paint scheme of the plane's body.
    /// </summary>
    public class SkinDefinition : UnlockableDefinition
    {
        public Material SkinMat;
    }
}
