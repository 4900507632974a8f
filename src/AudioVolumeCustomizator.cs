using UnityEngine;

/// <summary>
/// Gives its AudioSource the current profile's volume.
/// </summary>
public class AudioVolumeCustomizator : MonoBehaviour
{
    void Start()
    {
        audio.volume = ProfileSystem.GetInstance().GetCurrentOrDefaultProfile().SoundVolume;
    }
}
