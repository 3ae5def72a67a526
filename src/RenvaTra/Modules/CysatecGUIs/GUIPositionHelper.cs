namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// Kept by SnapScrollRect for positioning its children; it holds no state of its own yet.
    /// </summary>
    public class GUIPositionHelper
    {
    }
}
