// Stand-in for UnityEngine.AI (the Unity engine is not available here); no path finding.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float height = 2f;
    }
}
