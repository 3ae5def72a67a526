/*
 * Scales a two-part water spray by a 0–1 amount. Every frame the wave particles get a random start
 * size between the min and max, multiplied by the amount. They are also yawed to match the
 * object's heading minus 90 degrees. The mist emission rate is interpolated between its min and
 * max by the same amount. Clear and Enable act on both systems together.
 */
using UnityEngine;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;

namespace RenvaTra.Modules.CysatecGames
{
    public class WaterSprayEffect : PVMonoBehaviour
    {
        public ParticleSystem waveSystem;
        public ParticleSystem mistSystem;
        public float waveStartSizeMin;
        public float waveStartSizeMax;
        public float mistEmissionMin;
        public float mistEmissionMax;
        [Range(0.0f, 1.0f)]
        public float amount;

        protected override void OnValidation(OperationResultHandler pResultHandler)
        {
            // Validation finds the two child systems by name, so both must exist for Update to
            // work.
            waveSystem = GetElement<ParticleSystem>("Wave Particles");
            mistSystem = GetElement<ParticleSystem>("Mist Particles");
        }

        public void SetAmount(float amount)
        {
            // The value is stored as given, without clamping; the inspector range slider does not
            // limit calls made from code.
            this.amount = amount;
        }

        void Update()
        {
            waveSystem.startSize = Random.Range(waveStartSizeMin, waveStartSizeMax) * amount;
            // startRotation3D takes radians, so the yaw in degrees is converted with Deg2Rad.
            waveSystem.startRotation3D = new Vector3(0.0f, (transform.rotation.eulerAngles.y - 90.0f) * Mathf.Deg2Rad, 0.0f);
            var emission = mistSystem.emission;
            var rate = emission.rate;
            // Setting min and max to the same value gives a constant rate. For example, with a
            // mist range of 10 to 50 and an amount of 0.5, the rate is 30.
            rate.constantMax = rate.constantMin = Mathf.Lerp(mistEmissionMin, mistEmissionMax, amount);
            emission.rate = rate;
        }

        public void Clear()
        {
            waveSystem.Clear();
            mistSystem.Clear();
        }

        public void Enable(bool enable)
        {
            var waveEmission = waveSystem.emission;
            waveEmission.enabled = enable;
            var mistEmission = mistSystem.emission;
            mistEmission.enabled = enable;
        }
    }
}
