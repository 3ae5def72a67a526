namespace RenvaTra.LogWriters
{
	// Imported by HUDView.cs and LevelUpView.cs: the namespace only has to exist, nothing in it is used by name.
}
