/*
 * Lists two tweak modes with explicit values, Basic zero and Complex one.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic		= 0,
		Complex		= 1,	
	}
}
