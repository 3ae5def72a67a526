namespace RenvaTra
{
	public delegate void DelegateBool(bool b);
}
