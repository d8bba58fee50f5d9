/*
 * Plays random clips on the object's AudioSource in repeating sequences. Each sequence plays
 * randomSequenceCount clips back to back, then waits a random pause and starts again. ClipFinished
 * and PlaySequence call each other through ScheduleManager, so once started the loop keeps
 * rescheduling itself. PlayAudio and PlayAudioWithDelay play one random clip outside that loop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class RandomSFX : MonoBehaviour
    {
        public List<AudioClip> clips;
        public bool autoStart;
        public float randomPause = 10.0f;
        public int randomSequenceCount = 3;
        private AudioSource audioSrc;
        private AudioClip nextClip;
        private int currentCount;

        private void Start()
        {
            audioSrc = GetComponent<AudioSource>();
            if (autoStart)
            {
                PlaySequence();
            }
        }

        private void PlaySequence()
        {
            // ClipFinished decrements before testing, so a count of 3 plays three clips, and 0 or
            // less plays one clip before the pause.
            currentCount = randomSequenceCount;
            ClipFinished();
        }

        private void ClipFinished()
        {
            // Integer Random.Range excludes its upper bound, so any index in the list can be
            // chosen.
            nextClip = clips[Random.Range(0, clips.Count)];
            // A null entry schedules nothing, which ends the loop.
            if (nextClip)
            {
                currentCount -= 1;
                audioSrc.PlayOneShot(nextClip);
                if (currentCount > 0)
                {
                    // Waiting for the clip length plus 0.1 s lets each clip finish before the next
                    // one starts.
                    ScheduleManager.Schedule(nextClip.length + 0.1f, ClipFinished);
                }
                else
                {
                    // The pause between sequences follows the last clip and falls between half and
                    // all of randomPause. With 10, that is 5 to 10 s.
                    ScheduleManager.Schedule(nextClip.length + Random.Range(randomPause / 2, randomPause), PlaySequence);
                }
            }
        }

        public void PlayAudioWithDelay(float delay)
        {
            // Float Random.Range includes both ends, so the wait falls anywhere from 0 to delay.
            ScheduleManager.Schedule(Random.Range(0, delay), PlayAudio);
        }

        public void PlayAudio()
        {
            nextClip = clips[Random.Range(0, clips.Count)];
            if (nextClip)
            {
                audioSrc.PlayOneShot(nextClip);
            }
        }
    }
}
