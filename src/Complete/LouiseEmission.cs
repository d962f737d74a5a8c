/*
 * Each frame, scales this particle system's emission rate with the magnitude of the shared Louise
 * velocity.
 */
using UnityEngine;

namespace Complete
{
    [RequireComponent(typeof(ParticleSystem))]
    public class LouiseEmission : MonoBehaviour
    {
        public Rigidbody planeRigidbody;
        public float minSpeed;
        public float maxSpeed = 1f;
        public float minEmission;
        public float maxEmission = 1000f;

        private ParticleSystem ps;
        private ParticleSystem.EmissionModule emission;

        void Start()
        {
            ps = GetComponent<ParticleSystem>();
            emission = ps.emission;
        }

        // Update is called once per frame
        void Update()
        {
            float output = Mathf.Abs(CommonValues.fLouiseVelocity);
            // Lerp clamps its factor to 0..1. With minEmission 0 and maxEmission 1000, a velocity
            // of -0.5 emits 500 particles per second.
            float newRate = Mathf.Lerp(minEmission, maxEmission, output);
            emission.rateOverTime = newRate;
        }
    }

}
