/// <summary>
/// A player's profile: the name that saved results are kept under, and the sound volume.
/// </summary>
public class Profile
{
    public string Name;
    public float SoundVolume = 1f;
}
