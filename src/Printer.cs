using UnityEngine;

/// <summary>
/// The Printer is a simple class which is used to display debug data.
/// DBG ONLY
/// </summary>
public class Printer
{
    /// <summary>
    /// Logs each element with its index between dashed lines; a null array throws.
    /// </summary>
    public static void PrintArrayVec2(Vector2[] a)
    {

        Logger.Log("------");
        for (int i = 0; i < a.Length; i++)
            Logger.Log(a[i] + " ("+i+")");
        Logger.Log("------");
    }
}
