/*
 * Drives the Louise character's animators from shared game state. On wake, both animators get a
 * Level integer one above CommonValues.GameLevel. Each frame a laugh plays whenever the base layer
 * is in Classic_Happy, and the object animator's playback speed follows the magnitude of
 * CommonValues.fLouiseVelocity.
 */
using UnityEngine;

namespace Complete
{
    public class LouiseAnimator : MonoBehaviour
    {
        public Animator louiseAnimator;
        public Animator louiseObjectAnimator;
        public AudioClip soundLaughing;
        public AudioClip soundVictory;
        public float minSpeed;
        public float maxSpeed = 1f;

        private AudioSource[] audioArray;
        private int classicHappyHash;

        void Awake()
        {
            audioArray = GetComponents<AudioSource>();
            louiseAnimator.SetInteger("Level", CommonValues.GameLevel + 1);
            louiseObjectAnimator.SetInteger("Level", CommonValues.GameLevel + 1);
            classicHappyHash = Animator.StringToHash("Classic_Happy");
        }

        void Update()
        {
            if (louiseAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == classicHappyHash && !audioArray[2].isPlaying)
            {
                audioArray[2].clip = soundLaughing;
                audioArray[2].volume = 1f;
                audioArray[2].Play();
            }

            float output = Mathf.Abs(CommonValues.fLouiseVelocity);
            // InverseLerp clamps to 0..1, so the speed stays between 0 and 10. With the default
            // range of 0 to 1, a velocity of -0.5 gives speed 5.
            float t = Mathf.InverseLerp(minSpeed, maxSpeed, output);
            louiseObjectAnimator.speed = t * 10f;
        }

        public void SetAnimation(string name)
        {
            louiseAnimator.SetTrigger(name);
        }
    }
}
