namespace Cysatec.Core.Unlockables
{
    /// <summary>
    /// A call sign; its Title is the literal call sign (not a localisation key).
    /// </summary>
    public class CallSignDefinition : UnlockableDefinition
    {
    }
}
