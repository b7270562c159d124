using UnityEngine;

/// <summary>
/// Plays one sound through the SoundManager, for a button or another object.
/// </summary>
public class PlaySound : MonoBehaviour
{
    public SoundType Sound = SoundType.ButtonClick1;

    public void Play()
    {
        Singleton<SoundManager>.Instance.PlaySound(Sound);
    }
}
