namespace RenvaTra.Modules.GamePlayStates
{
	// Imported by LoadingView.cs and MissionBriefingView.cs: the namespace only has to exist, nothing in it is used by name.
}
