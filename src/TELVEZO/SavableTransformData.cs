using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// A saved pose: position, rotation as Euler angles, and scale.
    /// </summary>
    [System.Serializable]
    public class SavableTransformData
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
    }
}
