using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Marks a bone of an avatar as one of its joints (head or a hand), so the avatar's hand targets and the
    /// presence switcher can find it.
    /// </summary>
    public class AvatarJointTransform : MonoBehaviour
    {
        public enum AvatarJoint
        {
            HEAD,
            HAND_LEFT,
            HAND_RIGHT
        }

        public AvatarJoint joint;
    }
}
