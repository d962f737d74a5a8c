/*
 * Runs the start countdown once bCountdownRunning is set, showing the sudden death text, then "2"
 * and "1". It moves the game state to SET during the "2" window and to START when the timer runs
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeCountdownController : MonoBehaviour
{
    private AudioManager audioManagerComp;

    /// <summary>
    /// Starts at 6 s, so the text reads sCanvasSuddenDeathText from 4 to 5 s, "2" from 2 to 4 s
    /// and "1" from 1 to 2 s.
    /// </summary>
    private float fStartTime = 6.0f;

    public bool bCountdownRunning = true;

    void Awake()
    {
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        // Set at load, so the text already reads this value from 6 s down to 5 s, before the first
        // window in Update sets it again.
        this.GetComponent<Text>().text = CommonValues.sCanvasSuddenDeathText;
        this.GetComponent<Text>().fontSize = CommonValues.iCanvasSuddenDeathTextSize;
    }

    void Update()
    {
        if (bCountdownRunning)
        {
            if (fStartTime > 0)
            {
                fStartTime -= Time.deltaTime;
            }
            else
            {
                // Clamped to zero and the flag cleared, so START and the ClearCountdown trigger
                // happen in a single frame.
                fStartTime = 0.0f;
                CommonValues.setGameState(CommonValues.State.START);
                this.GetComponent<Animator>().SetTrigger("ClearCountdown");
                bCountdownRunning = false;
            }

            if (fStartTime > 1)
            {
                if (fStartTime > 4.0f && fStartTime < 5.0f)
                {
                    this.GetComponent<Text>().text = CommonValues.sCanvasSuddenDeathText;
                    this.GetComponent<Text>().fontSize = CommonValues.iCanvasSuddenDeathTextSize;
                }
                else if (fStartTime > 2.0f && fStartTime < 4.0f)
                {
                    this.GetComponent<Text>().text = "2";
                    this.GetComponent<Text>().fontSize = 300;

                    // Set again on every frame while the timer is between 2 and 4 s, not just
                    // once.
                    CommonValues.setGameState(CommonValues.State.SET);
                }
                else if (fStartTime > 1.0f && fStartTime < 2.0f)
                {
                    // The font size stays at 300 from the "2" step.
                    this.GetComponent<Text>().text = "1";
                }
            }
        }
    }
}
