namespace RenvaTra.Modules.CysatecGames
{
	public enum EInputMode
	{
		BOTH,
		VERTICAL,
		HORIZONTAL,
		DISABLED
	}
}
