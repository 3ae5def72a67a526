using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;

namespace RenvaTra.Modules.CysatecGUIs
{
    public class UnlockableUIDecal : UnlockableUIBase<EquippableData, DecalDefinition>
    {
    }
}
