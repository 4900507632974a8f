using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public class Util
{
    private const string ResolutionFailKey = "resolution.fail";
    private const string ResolutionFailSprite = "gerald_1";

    /// <summary>
    /// Set where the screen resolution could not be applied; the next briefing then says so once.
    /// </summary>
    public static bool IsMessageNoShowResolutionFail;

    /// <summary>
    /// Breaks the text at spaces into lines of at most n characters, joined by "\n". A word longer
    /// than n stands alone on its line.
    /// </summary>
    public static string SplitText(string text, int n)
    {
        List<string> lines = new List<string>();
        string line = null;
        foreach (string word in text.Split(' '))
        {
            if (line != null && line.Length + 1 + word.Length > n)
            {
                lines.Add(line);
                line = null;
            }
            line = line == null ? word : line + " " + word;
        }
        lines.Add(line);
        return string.Join("\n", lines.ToArray());
    }

    /// <summary>
    /// The localized text of a random "adviceN" key, N from 1 to the number of advice texts.
    /// </summary>
    public static string GetAdvice()
    {
        LocalizationManager localization = LocalizationManager.GetInstance();
        return localization.Get("advice" + Random.Range(1, localization.AdviceCount + 1));
    }

    public static void SetGlobalZLayer(GameObject go, float z)
    {
        Vector3 position = go.transform.position;
        position.z = z;
        go.transform.position = position;
    }

    public static void ShowMessageResolutionFail()
    {
        IsMessageNoShowResolutionFail = false;
        DialogManager.GetInstance().Monolog(ResolutionFailSprite, LocalizationManager.GetInstance().Get(ResolutionFailKey));
    }
}
