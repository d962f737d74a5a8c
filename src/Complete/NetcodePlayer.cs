/*
 * Turns keyboard input on the locally owned networked player into touch events for that player's
 * own movement code. Each frame only the owner polls the keys. Holding A sends a press event,
 * tagged with the player's id, through SendMessage to InputByTouchSupport on the same object.
 */
using Unity.Netcode;
using UnityEngine;

namespace Complete
{
    public class NetcodePlayer : NetworkBehaviour
    {
        private PlayerMovement          playerMovement;
        public struct touchStruct
        {
            public int                  player_id;
            public bool                 up;
            public bool                 down;
        }
        
        private void Awake()
        {
            playerMovement              =gameObject.GetComponent<PlayerMovement>();
        }
        private void Update()
        {
            // Only the owning client reads the keyboard, so each player's keys move only its own
            // arm.
            if (!IsOwner)
            {
                return;
            }
            if (Input.GetKey(KeyCode.A))
            {
                var touchEvent          =new TouchSupport.touchEvent();
                touchEvent.player_id    =playerMovement.playerId;
                touchEvent.up           =false;
                touchEvent.down         =true;
                gameObject.SendMessage("InputByTouchSupport",touchEvent);
            }
            if (Input.GetKey(KeyCode.D))
            {
                var touchEvent          =new TouchSupport.touchEvent();
                touchEvent.player_id    =playerMovement.playerId;
                touchEvent.up           =false;
                touchEvent.down         =false;
                gameObject.SendMessage("InputByTouchSupport",touchEvent);
            }
        }
    }
}
