/*
 * Raises a static event for each trigger entry on a player sensor, passing the collider and the
 * sensor's player id to listeners.
 */
using UnityEngine;

namespace Complete
{
    public class PlayerSensor : MonoBehaviour
    {
        public delegate void    OnColliderEnter(Collider collider,int player_id);
        public static event     OnColliderEnter onColliderEnter;
        public int              playerId;

        private void OnTriggerEnter(Collider collider)
        {
            onColliderEnter.Invoke(collider,playerId);
        }
    }
}
