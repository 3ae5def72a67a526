/*
 * Lists three lens flare styles with explicit values: Ghosting zero, Anamorphic one, Combined two.
 */
namespace UnityStandardAssets.ImageEffects 
{
	public enum LensflareStyle34
	{
		Ghosting 	= 0,
		Anamorphic 	= 1,
		Combined 	= 2,
	}
}
