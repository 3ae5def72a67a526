using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// An ordered list of unlockables of one kind.
    /// </summary>
    public class UnlockableCollection : ScriptableObject
    {
        public List<UnlockableDefinition> Unlockables = new List<UnlockableDefinition>();

        /// <summary>
        /// Sorts the items in place by required level, then required pickups; items that tie keep their order.
        /// </summary>
        public void SortCollection()
        {
            if (Unlockables == null || Unlockables.Count < 2)
            {
                return;
            }
            List<UnlockableDefinition> sorted = Unlockables
                .OrderBy(x => x == null ? int.MaxValue : x.requiredLevel)
                .ThenBy(x => x == null ? int.MaxValue : x.requiredCollectables)
                .ToList();
            Unlockables.Clear();
            Unlockables.AddRange(sorted);
        }
    }
}
