// Stand-in for the UnityWinUtility Windows plug-in that swaps the mouse cursor. There is no Windows
// cursor here: it keeps what it was told.
using System.Collections.Generic;

public static class UnityWinUtility
{
    public static bool CustomCursorEnabled;
    public static readonly Dictionary<int, string> Cursors = new Dictionary<int, string>();

    public static void EnableCustomCursor(bool enable)
    {
        CustomCursorEnabled = enable;
    }

    public static void RegistCursor(int id, string path)
    {
        Cursors[id] = path;
    }
}
