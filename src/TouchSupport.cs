/*
 * Turns UI press and release callbacks into a static onClickGameObject event carrying the object's
 * name and, for per-player buttons, the player number. Objects whose name contains "Player" are
 * per-player touch buttons, shown only in touch play and tinted with their player's or team's
 * colour.
 */
using UnityEngine;

public class TouchSupport : MonoBehaviour
{
    /// <summary>
    /// Stays -1 for objects whose name lacks "Player", and subscribers receive that value.
    /// </summary>
    private int playerId = -1;
    private bool isPlayerButton;

    public delegate void OnClickGameObject(touchEvent touch_event);
    /// <summary>
    /// Static, so one subscriber hears every instance's touches and tells them apart by name.
    /// </summary>
    public static event OnClickGameObject onClickGameObject;

    public struct touchEvent
    {
        public string name;
        public int player_id;
        public bool up;
        public bool down;
    }

    private void Awake()
    {
        if (this.gameObject.name.Contains ("Player")) {
            isPlayerButton = true;
            // The player number must follow the first underscore, as in Player_3, which gives id 3
            // and array index 2; otherwise int.Parse throws.
            string[] parts = this.gameObject.name.Split ('_');
			playerId = int.Parse (parts [1]);

            if (CommonValues.bPlayWithoutCircl) {
                if (CommonValues.PlayerParameterArray [playerId - 1].mode != 2 && CommonValues.PlayerParameterArray [playerId - 1].mode != 0) {
                    this.gameObject.SetActive (true);
                } else {
                    this.gameObject.SetActive (false);
                }
            } else {
                this.gameObject.SetActive (false);
            }
        }
    }

    void Start()
    {
        // The name test comes first so objects without a player id never index the array; in
        // GameMode 2 the tint is the colour of the entry numbered by this player's team, otherwise
        // the player's own, at alpha 0.4.
        if (this.gameObject.name.Contains ("Player") && CommonValues.PlayerParameterArray [playerId - 1].mode != 2 && CommonValues.PlayerParameterArray [playerId - 1].mode != 0) {
            if (CommonValues.GameMode == 2) {
				float r = CommonValues.PlayerParameterArray [CommonValues.PlayerParameterArray [playerId - 1].team - 1].color.r;
				float g = CommonValues.PlayerParameterArray [CommonValues.PlayerParameterArray [playerId - 1].team - 1].color.g;
				float b = CommonValues.PlayerParameterArray [CommonValues.PlayerParameterArray [playerId - 1].team - 1].color.b;
                float a = 0.4f;
                this.gameObject.GetComponent<UnityEngine.UI.Image> ().color = new Color (r, g, b, a);
            } else {
				float r = CommonValues.PlayerParameterArray [playerId - 1].color.r;
				float g = CommonValues.PlayerParameterArray [playerId - 1].color.g;
				float b = CommonValues.PlayerParameterArray [playerId - 1].color.b;
                float a = 0.4f;
                this.gameObject.GetComponent<UnityEngine.UI.Image> ().color = new Color (r, g, b, a);
            }
        }
    }

    private void Update()
    {
        // Update runs only on active objects, so this can hide the button once the mode becomes 2
        // but cannot re-show one already deactivated.
        if (isPlayerButton) {
            if (CommonValues.bPlayWithoutCircl) {
                if (CommonValues.PlayerParameterArray [playerId - 1].mode != 2) {
                    this.gameObject.SetActive (true);
                } else {
                    this.gameObject.SetActive (false);
                }
            }
        }
    }

    public void ClickDownGameObject()
    {
        if (onClickGameObject != null) {
            touchEvent t;
            t.name = this.gameObject.name;
            t.player_id = playerId;
            t.up = false;
            t.down = true;
            onClickGameObject (t);
        }
    }

    public void ClickUpGameObject()
    {
        if (onClickGameObject != null) {
            touchEvent t;
            t.name = this.gameObject.name;
            t.player_id = playerId;
            t.up = true;
            t.down = false;
            onClickGameObject (t);
        }
    }
}
