// Stand-in for the DigitalRuby SoundManager (not its code): the global music and sound volumes and
// the managed one-shot, which plays the clip on its source at the sound volume.
using UnityEngine;

namespace DigitalRuby.SoundManagerNamespace
{
    public static class SoundManager
    {
        public static float MusicVolume { get; set; } = 1f;
        public static float SoundVolume { get; set; } = 1f;

        public static void PlayOneShotSoundManaged(this AudioSource source, AudioClip clip)
        {
            source.volume = SoundVolume;
            source.PlayOneShot(clip);
        }

        internal static void Reset()
        {
            MusicVolume = 1f;
            SoundVolume = 1f;
        }
    }
}
