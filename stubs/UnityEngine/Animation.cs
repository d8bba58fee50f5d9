// Stand-in for Unity's animation types (the Unity engine is not available here): parameters and states are held, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Bool and trigger parameters kept by name hash; a set trigger stays set (no state machine consumes it).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>FNV-1a of the name.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetTrigger(int id) { bools[id] = true; }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
    }

    public class AnimationClip : Object { }

    [System.Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
    }

    /// <summary>States come from AddClip; Play starts the named one.</summary>
    public class Animation : Behaviour
    {
        [SerializeField] List<AnimationState> states = new List<AnimationState>();
        string playing;

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool Play(string animation)
        {
            if (this[animation] == null) return false;
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }
}
