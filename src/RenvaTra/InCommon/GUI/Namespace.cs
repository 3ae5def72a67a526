namespace RenvaTra.InCommon.GUI
{
	// Imported by UnlockView.cs: the namespace only has to exist, nothing in it is used by name.
}
