namespace RenvaTra.Applications
{
	public enum AudioType
	{
		Music,
		SFX
	}
}
