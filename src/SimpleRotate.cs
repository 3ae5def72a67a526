/*
 * Spins the object around a local axis at a speed in degrees per second, picked once at start
 * uniformly between the two components of Speed. The default picks 20, and a range such as (10,
 * 30) gives each instance its own speed.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    private float SpeedRnd;
    [SerializeField] private Vector2 Speed = new Vector2(20, 20);
    [SerializeField] private Vector3 Vector = new Vector3(0, 1, 0);
    
    void Start()
    {
        SpeedRnd = Random.Range(Speed.x, Speed.y);
    }

    void Update()
    {
        this.transform.Rotate(this.Vector, Time.deltaTime * this.SpeedRnd, Space.Self);
    }
}
