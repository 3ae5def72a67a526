/*
 * Unlockable definition that adds one material, which GetMaterialFromWingDecal returns for wing
 * decals.
 */
using UnityEngine;
using RenvaTra.StoryTellers;

namespace Cysatec.Core.Unlockables {
    public class WingDecalDefinition : UnlockableDefinition {
        public Material WingDecalMat;
    }
}
