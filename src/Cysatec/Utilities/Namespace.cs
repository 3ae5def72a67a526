namespace Cysatec.Utilities
{
	// Imported by TutorialGameMode.cs: the namespace only has to exist, nothing in it is used by name.
}
