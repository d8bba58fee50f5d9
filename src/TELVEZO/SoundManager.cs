using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Singleton that plays one-shot sound effects in the world.
    /// </summary>
    public class SoundManager : SingletonInstance<SoundManager>
    {
        [Range(0, 1)]
        public float sfxVolume = 1f;

        public void PlaySoundAtPoint(AudioClip clip, Vector3 point)
        {
            if (clip)
            {
                AudioSource.PlayClipAtPoint(clip, point, sfxVolume);
            }
        }
    }
}
