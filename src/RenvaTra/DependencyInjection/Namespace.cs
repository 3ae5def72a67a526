namespace RenvaTra.DependencyInjection
{
	// Imported by ITryGetDependency.cs: the namespace only has to exist, nothing in it is used by name.
}
