namespace Cysatec.DataStructures
{
	// Imported by LevelInfo.cs, AccuracyMissionRoot.cs and several game states: the namespace only has to exist, nothing in it is used by name.
}
