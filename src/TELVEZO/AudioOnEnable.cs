/*
 * Plays audioClip once on this object's AudioSource each time the component becomes enabled,
 * including the first time.
 */
using UnityEngine;

namespace TELVEZO
{
    public class AudioOnEnable : MonoBehaviour
    {
        public AudioClip audioClip;
        private AudioSource audioSrc;

        private void Awake()
        {
            audioSrc = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            audioSrc.PlayOneShot(audioClip);
        }
    }
}
