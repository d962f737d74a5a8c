// Stand-in for CirCl, the table's controllers (a device): up to 8 players, each with the buttons
// C (0) and Z (1). The host presses and releases them between frames. Not the real device.
using UnityEngine;

public static class CirCl
{
    public enum ButtonName
    {
        ButtonC = 0,
        ButtonZ = 1
    }

    private const int Players = 8;
    private const int Buttons = 2;

    /// <summary>
    /// Set by the game while the controllers drive the UI. While it is false (an info overlay
    /// waits), a touch that begins on the screen reads as button C of the first player going down;
    /// the host's touches last one frame, so each begins in the frame it is on the screen.
    /// </summary>
    public static bool uiControl;

    private static readonly bool[,] held = new bool[Players, Buttons];
    // The frame in which the last press or release happens; int.MinValue for never.
    private static readonly int[,] downFrame = new int[Players, Buttons];
    private static readonly int[,] upFrame = new int[Players, Buttons];

    static CirCl()
    {
        Reset();
    }

    public static bool GetButton(int player, int button)
    {
        return InRange(player, button) && held[player, button];
    }

    public static bool GetButtonDown(int player, int button)
    {
        return InRange(player, button) && (downFrame[player, button] == Time.frameCount || (player == 0 && button == 0 && !uiControl && Input.touchCount > 0));
    }

    public static bool GetButtonUp(int player, int button)
    {
        return InRange(player, button) && upFrame[player, button] == Time.frameCount;
    }

    /// <summary>
    /// Host-facing, called between frames: the button is held from now on and is "down" during
    /// the next frame run. Pressing a held button does nothing.
    /// </summary>
    public static void Press(int player, int button)
    {
        if (InRange(player, button) && !held[player, button])
        {
            held[player, button] = true;
            downFrame[player, button] = Time.frameCount + 1;
        }
    }

    /// <summary>
    /// Host-facing, called between frames: the button is released now and is "up" during the next
    /// frame run. Releasing a released button does nothing.
    /// </summary>
    public static void Release(int player, int button)
    {
        if (InRange(player, button) && held[player, button])
        {
            held[player, button] = false;
            upFrame[player, button] = Time.frameCount + 1;
        }
    }

    /// <summary>
    /// Host-facing: every button released, no pending down or up, uiControl false.
    /// </summary>
    public static void Reset()
    {
        for (int p = 0; p < Players; p++)
        {
            for (int b = 0; b < Buttons; b++)
            {
                held[p, b] = false;
                downFrame[p, b] = int.MinValue;
                upFrame[p, b] = int.MinValue;
            }
        }
        uiControl = false;
    }

    private static bool InRange(int player, int button)
    {
        return player >= 0 && player < Players && button >= 0 && button < Buttons;
    }
}
