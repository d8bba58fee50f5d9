/*
 * Poses the bow by freezing its pull animation at a given time, in seconds, instead of playing it.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class BowAnimation : MonoBehaviour
    {
        public Animation animationTimeline;

        public void SetFrame(float frame)
        {
            animationTimeline["BowPullAnimation"].speed = 0f;
            animationTimeline["BowPullAnimation"].time = frame;
            animationTimeline.Play("BowPullAnimation");
        }
    }
}
