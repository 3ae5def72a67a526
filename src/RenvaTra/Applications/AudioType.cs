namespace RenvaTra.Applications
{
	public enum AudioType
	{
	}
}
