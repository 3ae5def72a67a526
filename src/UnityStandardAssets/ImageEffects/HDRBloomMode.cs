/*
 * Lists three bloom settings, Auto, On and Off, with implicit values zero to two.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum HDRBloomMode 
	{
		Auto,
		On,
		Off,
	}
}
