using UnityEngine;

public class CollectableSettings : ScriptableObject
{
	#region Fields: Serialized

	/// <summary>
	/// Radius is the horizontal pickup distance; margin is used only by the editor gizmos.
	/// </summary>
	[Header("Size")]
	public float radius = 15f;
	public float margin = 40f;

	[Header("Rotation")]
	public float rotationSpeed = -150f;

	[Header("Hover")]
	public float hoverSpeed = 1.5f;
	public float hoverRadius = 4f;

	#endregion
}
