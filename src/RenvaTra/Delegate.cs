namespace RenvaTra
{
	public delegate void Delegate();
}
