using UnityEngine;

namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// Base of every unlockable item (missions, decals, skins, call signs, wing decals).
    /// The asset name is the save key; Title and UnlockReq hold localisation keys in the asset.
    /// </summary>
    public class UnlockableDefinition : ScriptableObject
    {
        /// <summary>Context that matches any caller context.</summary>
        public const string AnyContext = "*";

        public string Title = string.Empty;
        public string UnlockReq = string.Empty;
        public Sprite Icon;

        /// <summary>Player level the item needs.</summary>
        public int requiredLevel = 1;
        /// <summary>"*" for any place, otherwise the mission scene whose pickups count.</summary>
        public string requiredContext = AnyContext;
        /// <summary>Pickups to collect in requiredContext.</summary>
        public int requiredCollectables;

        /// <summary>
        /// True when the item is unlocked for a player of this level, in this context ("*" on a level-up,
        /// a mission scene on a pickup), with this many pickups collected in that context.
        /// A requirement tied to one level is never met by the context "*".
        /// </summary>
        public bool ValidateUnlocked(int playerLevel, string context, int collectables)
        {
            if (playerLevel < requiredLevel)
            {
                return false;
            }
            if (!IsAnyContext(requiredContext) && requiredContext != context)
            {
                return false;
            }
            return collectables >= requiredCollectables;
        }

        /// <summary>
        /// The localised "how to unlock" text; {0} is the required level, {1} the required pickups.
        /// </summary>
        public string GetUnlockDescription()
        {
            if (string.IsNullOrEmpty(UnlockReq))
            {
                return string.Empty;
            }
            return string.Format(UnlockReq, requiredLevel, requiredCollectables);
        }

        static bool IsAnyContext(string context)
        {
            return string.IsNullOrEmpty(context) || context == AnyContext;
        }
    }
}
