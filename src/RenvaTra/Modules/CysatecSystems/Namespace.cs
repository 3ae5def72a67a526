namespace RenvaTra.Modules.CysatecSystems
{
	// Imported by MainMenuView.cs: the namespace only has to exist, nothing in it is used by name.
}
