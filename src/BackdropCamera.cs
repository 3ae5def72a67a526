/*
 * Keeps this object's own Camera matching an assigned source camera's field of view every frame,
 * in edit mode as well as play mode, because of ExecuteInEditMode.
 */
using UnityEngine;
using RenvaTra.ProgrammableValidation;
using RenvaTra.InCommon;

[ExecuteInEditMode]
public class BackdropCamera : PVMonoBehaviour
{
    public Camera source;
    Camera target;

    protected override void OnValidation(OperationResultHandler resultHandler)
    {
        target = GetElement<Camera>();
        AssertNotNull(source, "Source Camera");
    }

    public void Start()
    {
    }

	public void Update () 
    {
        target.fieldOfView = source.fieldOfView;
	}
}
