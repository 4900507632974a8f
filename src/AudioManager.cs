using UnityEngine;

/// <summary>
/// The game's sounds: each child holds one AudioSource and is named after its sound.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    void Awake()
    {
        _instance = this;
        UpdateSettings(ProfileSystem.GetInstance().GetCurrentOrDefaultProfile());
    }

    public static AudioManager GetInstance()
    {
        return _instance;
    }

    public void PlaySound(string name)
    {
        AudioSource sound = GetSound(name);
        if (sound != null)
        {
            sound.Play();
        }
    }

    public void StopSound(string name)
    {
        AudioSource sound = GetSound(name);
        if (sound != null)
        {
            sound.Stop();
        }
    }

    /// <summary>
    /// Applies the profile's volume to every sound.
    /// </summary>
    public void UpdateSettings(Profile profile)
    {
        foreach (AudioSource sound in GetComponentsInChildren<AudioSource>())
        {
            sound.volume = profile.SoundVolume;
        }
    }

    private AudioSource GetSound(string name)
    {
        Transform child = transform.FindChild(name);
        if (child == null)
        {
            Logger.LogError("AudioManager: no sound " + name);
            return null;
        }

        return child.GetComponent<AudioSource>();
    }
}
