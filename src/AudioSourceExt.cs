/*
 * Starts an AudioSource only if Common allows sound effects (isSound true) or music (isSound
 * false). The no-delay form also unmutes the source and resets its volume from Common before
 * playing.
 */
using UnityEngine;

public static class AudioSourceExt
{
    public static void PlayIfNeed(this AudioSource audio, bool isSound, ulong delay)
    {
        if ((isSound && Common.Sound) || (!isSound && Common.Music))
        {
            audio.Play(delay);
        }
    }

    public static void PlayIfNeed(this AudioSource audio, bool isSound)
    {
        if ((isSound && Common.Sound) || (!isSound && Common.Music))
        {
            audio.mute = false;
            if (audio.isPlaying)
                return;
            audio.volume = isSound ? Common.SoundLevel : Common.MusicLevel;
            audio.Play();
        }
    }
}
