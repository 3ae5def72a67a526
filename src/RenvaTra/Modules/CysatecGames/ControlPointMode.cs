/*
 * Lists three control point modes, Free, Aligned and Mirrored, with values zero to two.
 */
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public enum ControlPointMode
	{
		Free,
		Aligned,
		Mirrored
	}
}
