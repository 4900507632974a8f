/*
 * Declares native calls into the Monitor library that return screen and desktop sizes as integers.
 */
using System.Runtime.InteropServices;


public class ScreenInfo{

    [DllImport("Monitor")]
    public static extern int GetScreenHeight();

    [DllImport("Monitor")]
    public static extern int GetScreenWidth();

    [DllImport("Monitor")]
    public static extern int GetDesktopHeight();

    [DllImport("Monitor")]
    public static extern int GetDesktopWidth();
}
