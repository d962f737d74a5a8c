/*
 * Drives Louise's movement. During PLAY and GAMEOVER it draws a random velocity and spin
 * direction, each held for a few seconds, publishes the velocity through
 * CommonValues.fLouiseVelocity and spins baseObject's rigidbody with it. Audio source 0 loops a
 * clip matched to that velocity and is restarted only when the clip changes. Trigger passes
 * through CheckPoint1 and CheckPoint2 count rounds into CommonValues.iLouiseRounds, and contacts
 * with player objects play hit or crash sounds on audio source 1.
 */
using UnityEngine;
using System;

namespace Complete
{
    public class LouiseMovement : MonoBehaviour
    {
        public float speed = 12f;
        public float turnSpeed = 180f;
        public float pitchRange = 0.2f;
        public float physicSpeed;
        public float physicAngularSpeed;

        public AudioClip soundIdle;
        public AudioClip soundHighSpeed;
        public AudioClip soundMediumSpeed;
        public AudioClip soundLowSpeed;
        public AudioClip soundCrash;
        public AudioClip soundHit;

        public GameObject baseObject;
        public GameObject armObject;

        private AudioClip lastClip;
        private AudioSource[] audioArray;
        private string movementAxisName;
        private string turnAxisName;
        /// <summary>
        /// Either 1 or -1; it multiplies the spin so the base turns one way or the other.
        /// </summary>
        private int direction = 1;
        private float horizontalVector;
        private float verticalVector;
        private Vector3 baseRotation;
        private ParticleSystem[] particleSystems;
        private System.Random randomGenerator = new System.Random();
        private Vector3 playerVector;
        private Vector3 playerToCollisionVector;
        /// <summary>
        /// Seconds left before a new velocity or a new direction is drawn. Starting at 0 makes the
        /// first play step draw at once.
        /// </summary>
        private float changeVelocityTime = 0f;
        private float changeDirectionTime = 0f;
        /// <summary>
        /// checkPoints and checkPointSwitch together count checkpoint passes; the switch forces
        /// CheckPoint1 and CheckPoint2 to alternate.
        /// </summary>
        private int checkPoints = 0;
        private bool checkPointSwitch = false;

        private void Awake()
        {
            // Lowering the centre of mass half a unit below the pivot makes the body harder to tip
            // over.
            GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -0.5f, 0);
            audioArray = GetComponents<AudioSource>();
            // Resets the shared round counter, so each time this object wakes the rounds start
            // again from 0.
            CommonValues.iLouiseRounds = 0;
        }

        private void FixedUpdate()
        {
            if (CommonValues.getGameState() == CommonValues.State.INIT)
            {
                    audioArray[0].clip = soundIdle;
            }

            // Both magnitudes are stored in public fields every physics step, with the angular one
            // converted from radians to degrees per second.
            physicSpeed = GetComponent<Rigidbody>().linearVelocity.magnitude;
            physicAngularSpeed = GetComponent<Rigidbody>().angularVelocity.magnitude * Mathf.Rad2Deg;

            if (CommonValues.getGameState() == CommonValues.State.PLAY ||
               CommonValues.getGameState() == CommonValues.State.GAMEOVER)
            {
                // When modifier slot 1 is zero the velocity changes at random; otherwise it is
                // fixed at -0.5 with the medium clip.
                if (CommonValues.iLouiseModStateArray[1] == 0)
                {
                        changeVelocityTime -= Time.deltaTime;
                        if (changeVelocityTime <= 0)
                        {
                            // Duplicate entries weight the draw: of ten slots, -0.5 has four, -1
                            // three, -0.1 two and 0 one, so Louise stops in one draw out of ten.
                            float[] moveArray = { -1, 0, -0.1f, -0.5f, -0.1f, -1, -0.5f, -0.5f, -1, -0.5f };
                            int rand = randomGenerator.Next(0, moveArray.Length);
                            CommonValues.fLouiseVelocity = moveArray[rand];

                            // A moving draw lasts 3, 6 or 9 seconds; a stop lasts 3 or 6 seconds,
                            // with 6 twice as likely.
                            float[] timeArray = { 3f, 6f, 9f };
                            float[] timeArray_0 = { 3f, 6f, 6f };
                            int rand2 = randomGenerator.Next(0, timeArray.Length);
                            if (moveArray[rand] != 0)
                            {
                                changeVelocityTime = timeArray[rand2];
                            }
                            else
                            {
                                changeVelocityTime = timeArray_0[rand2];
                            }

                            // Exact float comparison works here because the value was copied
                            // straight from the same literals.
                            if (CommonValues.fLouiseVelocity == -1)
                            {
                                audioArray[0].clip = soundHighSpeed;
                            }
                            else if (CommonValues.fLouiseVelocity == -0.5f)
                            {
                                audioArray[0].clip = soundMediumSpeed;
                            }
                            else if (CommonValues.fLouiseVelocity == -0.1f)
                            {
                                audioArray[0].clip = soundLowSpeed;
                            }
                            else
                            {
                                audioArray[0].clip = soundIdle;
                            }
                        }
                }
                else
                {
                    CommonValues.fLouiseVelocity = -0.5f;
                    audioArray[0].clip = soundMediumSpeed;
                }

                // The velocity becomes the Y angular speed in radians per second, so -1 spins
                // about 57 degrees per second before the direction is applied.
                baseRotation = new Vector3(0f, CommonValues.fLouiseVelocity * 1f, 0f);
                // When modifier slot 4 is non-zero no new direction is drawn, and the last one
                // stays in force.
                if (CommonValues.iLouiseModStateArray[4] == 0)
                {
                        changeDirectionTime -= Time.deltaTime;
                        if (changeDirectionTime <= 0)
                        {
                            if (randomGenerator.Next(0, 2) == 0)
                            {
                                direction = 1;
                            }
                            else
                            {
                                direction = -1;
                            }

                            float[] timeArray = { 3f, 6f, 9f };
                            int rand = randomGenerator.Next(0, timeArray.Length);
                            changeDirectionTime = timeArray[rand];
                        }
                }
                baseObject.GetComponent<Rigidbody>().angularVelocity = baseRotation * direction;
            }
            else
            {
                // Outside PLAY and GAMEOVER, INIT included, Louise is stopped with velocity 0 and
                // zero spin.
                audioArray[0].clip = soundIdle;
                CommonValues.fLouiseVelocity = 0f;
                baseRotation = new Vector3(0f, CommonValues.fLouiseVelocity * 1f, 0f);
                baseObject.GetComponent<Rigidbody>().angularVelocity = baseRotation;
            }

            // Comparing with lastClip means the loop restarts only when the clip changes;
            // restarting every physics step would keep cutting the sound off. Level 2 gets the
            // quieter volume of 0.3.
            if (audioArray[0].clip != lastClip)
            {
                lastClip = audioArray[0].clip;
                audioArray[0].Stop();
                if (CommonValues.GameLevel == 2)
                {
                    audioArray[0].volume = 0.3f;
                }
                else
                {
                    audioArray[0].volume = 0.5f;
                }
                audioArray[0].loop = true;
                audioArray[0].Play();
            }


        }

        private void OnCollisionEnter(UnityEngine.Collision collision)
        {
            // Only objects whose name contains Hit count. The hit sound plays on audio source 1
            // only while that source is idle, so overlapping hits don't cut each other off.
            if (collision.gameObject.name.Contains("Hit"))
            {
                Vector3 collisionVector = (collision.contacts[0].point - collision.gameObject.transform.position);
                // The Player component is looked up on the hit object's parents, and its 1-based
                // playerId indexes the viewpoint array.
                float viewPoint = CommonValues.fPlayerViewpointArray[collision.gameObject.GetComponentInParent<Player>().playerId - 1];
                Vector3 transformedCollisionVector = Quaternion.Euler(0, viewPoint, 0) * collisionVector;

                playerVector = collision.gameObject.transform.position;
                playerToCollisionVector = collision.contacts[0].point;
                float newYVelocity = (1 / transformedCollisionVector.y) * 2;
                float newZVelocity = transformedCollisionVector.x * 2;
                Vector3 newCollisionVector = new Vector3(0, newYVelocity, newZVelocity);
                Vector3 zeroVector = new Vector3(0, 0, 0);

                if (!audioArray[1].isPlaying)
                {
                    audioArray[1].Stop();
                    audioArray[1].clip = soundHit;
                    audioArray[1].volume = 0.5f;
                    audioArray[1].Play();
                }
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            // Round trace: starting at 0, CheckPoint1 gives 1, CheckPoint2 gives 2 and CheckPoint1
            // gives 3, which resets to 1 and adds a round. After that, each CheckPoint2 then
            // CheckPoint1 pair adds one, and entering the same checkpoint twice in a row counts
            // nothing.
            if (collider.gameObject.name.Contains("CheckPoint1") && checkPointSwitch == false)
            {
                checkPointSwitch = true;
                checkPoints++;
            }

            if (collider.gameObject.name.Contains("CheckPoint2") && checkPointSwitch == true)
            {
                checkPointSwitch = false;
                checkPoints++;
            }

            if (checkPoints == 3)
            {
                checkPoints = 1;
                CommonValues.iLouiseRounds++;
            }

            // Both the crash sound and the upward push depend on audio source 1 being idle, so a
            // contact while it still plays gives no push. The 100-unit force is applied in local
            // space for this single call.
            if (collider.gameObject.name.Contains("PlayerProtection") && !audioArray[1].isPlaying)
            {
                audioArray[1].clip = soundCrash;
                audioArray[1].volume = 0.5f;
                audioArray[1].Play();

                Vector3 upwardForce = new Vector3(0, 100f, 0);
                GetComponent<Rigidbody>().AddRelativeForce(upwardForce);
            }
        }
    }
}
