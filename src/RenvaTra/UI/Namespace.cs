namespace RenvaTra.UI
{
	// Imported by PlayingState.cs, PopupState.cs, SettingsState.cs, SkinSelectState.cs and UnloadState.cs: the namespace only has to exist, nothing in it is used by name.
}
