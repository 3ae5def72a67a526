/*
 * Lists seven modes, FXAA2 through DLAA, with implicit values zero to six in declaration order.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum AAMode 
	{
        FXAA2,
        FXAA3Console,
        FXAA1PresetA,
        FXAA1PresetB,
        NFAA,
        SSAA,
        DLAA,
    }
}
