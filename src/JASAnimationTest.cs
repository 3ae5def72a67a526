/*
 * Initializes the assigned vehicle, puts it in flight, and parents the particle system to the
 * vehicle at its origin with world-aligned rotation.
 */
using RenvaTra.Modules.CysatecGames;
using UnityEngine;

public class JASAnimationTest : MonoBehaviour
{
    public PlayerVehicle vehicle;

    public ParticleSystem particleSystem;
    private void Start()
    {
        this.vehicle.Initialize();
        this.vehicle.Fly(true);
        this.particleSystem.transform.parent = this.vehicle.transform;
        this.particleSystem.transform.localPosition = Vector3.zero;
        this.particleSystem.transform.rotation = Quaternion.identity;
    }
}
