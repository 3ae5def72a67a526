/*
 * Asset holding camera tuning values: look-at offset, base and boost distances, vertical offset,
 * lag time and look-ahead distance, each with a default.
 */
using UnityEngine;

public class CameraDefinition : ScriptableObject {



	public Vector3 camLookAtOffset;

	public float camDistanceBase = -20f;
	public float camDistanceBoost = -30f;
	public float camYOffset = 3f;
	public float cameraLagTime = 0.4f;
	public float camLookAhead = 10f;
	
	public CameraDefinition(){

	}
}
