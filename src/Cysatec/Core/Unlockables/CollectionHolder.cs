using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// The resource that holds every collection of unlockables.
    /// </summary>
    public class CollectionHolder : ScriptableObject
    {
        public UnlockableCollection CallSignCollection;
        public UnlockableCollection DecalCollection;
        public UnlockableCollection SkinCollection;
        public UnlockableCollection WingDecalCollection;
        public UnlockableCollection MissionCollection;
        public UnlockableCollection FreePlayMissionCollection;
    }
}
