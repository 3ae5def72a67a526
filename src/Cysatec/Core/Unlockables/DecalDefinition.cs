using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// A tailfin decal. A name containing "NONE" means no decal.
    /// </summary>
    public class DecalDefinition : UnlockableDefinition
    {
        public Material DecalMat;
    }
}
