using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's registered sounds, one clip per SoundType in its order, unless sound is muted.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public List<AudioClip> Sounds;

    public AudioSource Source;

    public void PlaySound(SoundType sound)
    {
        if (GameOptions.IsSoundMuted)
        {
            return;
        }

        var index = (int)sound;
        if (index >= Sounds.Count)
        {
            Tools.GoTrianLog.LogWarning("[SoundManager]: no clip for " + sound);
            return;
        }

        Source.PlayOneShot(Sounds[index]);
    }
}
