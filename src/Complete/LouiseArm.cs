/*
 * Plays a bounce sound when this object hits anything named with "LouiseBase" during PLAY state.
 */
using System;
using UnityEngine;

namespace Complete
{
    public class LouiseArm : MonoBehaviour
    {
        public AudioClip soundBouncing;

        AudioSource audioSource;        

        private void Awake()
        {
            // Assumes an AudioSource on the same GameObject; OnCollisionEnter uses it without a
            // null check.
            this.audioSource = GetComponent<AudioSource>();
        }
        private void OnCollisionEnter(Collision collision)
        {
            if (CommonValues.getGameState() == CommonValues.State.PLAY && collision.gameObject.name.Contains("LouiseBase"))
            {
                // Hits arriving while a clip still plays are ignored rather than restarting it.
                if (!audioSource.isPlaying)
                {
                    audioSource.Stop();
                    audioSource.clip = soundBouncing;
                    audioSource.volume = 0.25f;
                    audioSource.Play();
                }
            }
        }

    }
}
