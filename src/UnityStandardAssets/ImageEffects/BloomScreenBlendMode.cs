/*
 * Lists two bloom blend modes, Screen and Add, with explicit values zero and one.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen = 0,
        Add = 1,
    }
}
