namespace RenvaTra.Modules.CysatecGames.DataRecorders
{
	// Imported by LevelInfo.cs: the namespace only has to exist, nothing in it is used by name.
}
