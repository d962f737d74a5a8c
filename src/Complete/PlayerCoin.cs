/*
 * Attached to each coin, it forwards Unity's collision and trigger callbacks to static events
 * tagged with the owning player's id.
 */
using UnityEngine;

namespace Complete
{
    public class PlayerCoin : MonoBehaviour
    {
        public int playerId = 0;

        private void OnCollisionEnter(Collision collision)
        {
            onCollisionEvent(collision, playerId);
        }

        private void OnTriggerEnter(Collider collider)
        {
            onColliderEvent(collider, playerId);
        }

        public delegate void OnColliderEvent(Collider collider, int player_id);
        /// <summary>
        /// Because the event is static, one subscription receives the events of every coin in the
        /// scene.
        /// </summary>
        public static event OnColliderEvent onColliderEvent;

        public delegate void OnCollisionEvent(Collision collision, int player_id);
        public static event OnCollisionEvent onCollisionEvent;
    }
}
