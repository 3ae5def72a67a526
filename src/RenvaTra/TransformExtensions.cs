using UnityEngine;

namespace RenvaTra
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The path of the transform in its hierarchy, e.g. "Root/Child/Leaf".
		/// </summary>
		public static string FullName(this Transform pTransform)
		{
			if (pTransform == null)
			{
				return "null";
			}
			string name = pTransform.name;
			for (Transform parent = pTransform.parent; parent != null; parent = parent.parent)
			{
				name = parent.name + "/" + name;
			}
			return name;
		}

		/// <summary>
		/// The direct children in sibling order, inactive ones included.
		/// </summary>
		public static Transform[] GetChildren(this Transform pTransform)
		{
			Transform[] children = new Transform[pTransform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = pTransform.GetChild(i);
			}
			return children;
		}
	}
}
