/*
 * Each frame, sets the object's world position to the sum of two oscillations. Each axis uses
 * cosine (x, z) or sine (y) of time times that axis's speed, scaled by the matching distance.
 */
using UnityEngine;

public class MoveAround : MonoBehaviour
{
    public Vector3 positionSpeed = Vector3.one;

    public float positionDistance = 1f;

    public Vector3 offsetSpeed = Vector3.one;

    public float offsetDistance = 1f;

    // Update is called once per frame
    void Update()
    {
        Vector3 p_P = new Vector3(Mathf.Cos(Time.time * this.positionSpeed.x), Mathf.Sin(Time.time * this.positionSpeed.y), Mathf.Cos(Time.time * this.positionSpeed.z)) * this.positionDistance;
        Vector3 offset_P = new Vector3(Mathf.Cos(Time.time * this.offsetSpeed.x), Mathf.Sin(Time.time * this.offsetSpeed.y), Mathf.Cos(Time.time * this.offsetSpeed.z)) * this.offsetDistance;
        // The position is set absolutely rather than offset from the start. With all speeds and
        // distances at 1, time 0 gives (1,0,1) + (1,0,1) = (2,0,2).
        base.transform.position = p_P + offset_P;
    }
}
