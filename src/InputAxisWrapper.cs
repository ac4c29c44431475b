/*
 * Holds the shared input state that on-screen joysticks write and gameplay reads through GetAxis,
 * in place of Unity's Input axes. Joystick code stores its values in Horizontal, Vertical, MouseX
 * and MouseY, and GetAxis hands them back by axis name. Movement instead comes from Unity's
 * keyboard axes when DisableKeyboardInput is false. Every read returns 0 while EnableInput is
 * false or the game is paused.
 */
using UnityEngine;

public static class InputAxisWrapper
{
    public static bool EnableInput = true;
    /// <summary>
    /// True by default, so movement comes from the touch values unless this is turned off.
    /// </summary>
    public static bool DisableKeyboardInput = true;
    /// <summary>
    /// Set as a side effect of each axis read, so it reflects the path taken by the most recent
    /// read rather than any device check.
    /// </summary>
    public static bool TouchInput = false;

    public static float Horizontal = 0;
    public static float Vertical = 0;
    public static bool RightTouch = false;
    public static float MouseX = 0;
    public static float MouseY = 0;
    public static bool LeftTouch = false;

    public static float GetAxis(string AxisName)
    {
        // A timeScale at or near zero, as when paused, and any unknown axis name both yield 0.
        if (Time.timeScale > Mathf.Epsilon)
        {
            switch (AxisName)
            {
                case "Horizontal":
                    return GetHorizontal();
                case "Vertical":
                    return GetVertical();
                case "Mouse X":
                    return GetMouseX();
                case "Mouse Y":
                    return GetMouseY();
            }
        }
        return 0.0f;
    }

    private static float GetHorizontal()
    {
        if (!EnableInput) { return 0; }

        if (DisableKeyboardInput)
        {
            TouchInput = true;
            return Horizontal;
        }

        // With keyboard input allowed, the value comes straight from Unity's Horizontal axis and
        // the joystick's stored value is ignored.
        TouchInput = false;
        return Input.GetAxis("Horizontal");
    }


    private static float GetVertical()
    {
        if (!EnableInput) { return 0; }

        if (DisableKeyboardInput)
        {
            TouchInput = true;
            return Vertical;
        }
        TouchInput = false;
        return Input.GetAxis("Vertical");
    }


    private static float GetMouseX()
    {
        // Look axes have no keyboard fallback: they always return the joystick's stored value.
        if (!EnableInput) { return 0; }

        TouchInput = true;
        return MouseX;

    }

    private static float GetMouseY()
    {
        if(!EnableInput) { return 0; }

        TouchInput = true;
        return MouseY;

    }
}
