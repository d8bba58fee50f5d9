using UnityEngine;

namespace TELVEZO.Host
{
    /// <summary>
    /// Builds in code the scene that the game's start needs, with the values an inspector would hold.
    /// </summary>
    public static class Scene
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
        }
    }
}
