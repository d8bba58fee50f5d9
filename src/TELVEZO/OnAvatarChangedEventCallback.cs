/*
 * Declares a callback that receives the Transform of a new avatar.
 */
using UnityEngine;

namespace TELVEZO
{
    public delegate void OnAvatarChangedEventCallback(Transform newAvatar);
}
