using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Extension methods the scripts call on game objects, components, layer masks and lists.
    /// </summary>
    public static class Extensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component ? component : gameObject.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this Component component) where T : Component => component.gameObject.GetOrAddComponent<T>();

        /// <summary>
        /// The object's name without the "(Clone)" that Instantiate appends.
        /// </summary>
        public static string GetGameobjectName(this GameObject gameObject) => gameObject.name.Replace("(Clone)", "").Trim();

        public static bool IsInMask(this GameObject gameObject, LayerMask mask) => (mask.value & (1 << gameObject.layer)) != 0;

        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
