/*
 * Button handlers for the briefing panels: enabling a panel disables the pause manager, and Close
 * hands off to BriefingManager to start the level. NextScene closes the final briefing, then loads
 * the next level index for level55 or shows the map for any other level.
 */
using System;
using UnityEngine;

public class BriefingWindow : MonoBehaviour
{

    public void OnEnable()
    {
        PauseManager.GetInstance().enabled = false;
    }

    public void Close()
    {
        BriefingManager.GetInstance().Close();
    }

    public void NextScene() 
    {
        BriefingManager.GetInstance().CloseFinal();
        StopAllCoroutines();
        AudioManager.GetInstance().StopSound("SoundBriefing");
        if (Application.loadedLevelName.Equals("level55"))
        {
            Preloader.GetInstance().LoadLevel(Application.loadedLevel + 1);
        }
        else
        {
            Preloader.GetInstance().ShowMap();
        }
    }
}
