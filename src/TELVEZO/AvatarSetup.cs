using System;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Base of the avatar setups under the AvatarManager: places the player's avatar, parents it and reports where
    /// it stands. This base moves the avatar itself; subclasses move a VR rig.
    /// </summary>
    public class AvatarSetup : MonoBehaviour
    {
        protected AvatarSetupType _setupType = AvatarSetupType.NONE;
        protected Vector3? lastPosition;
        protected Vector3? lastRotation;

        public AvatarSetupType setupType { get { return _setupType; } }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        public virtual void Activate(Vector3 pos, Vector3 rot)
        {
            enabled = true;
            SetAvatarParent();
            SetAvatarTransform(pos, rot);
        }

        public virtual void Deactivate()
        {
            enabled = false;
        }

        /// <summary>
        /// The avatar was swapped: parent the new one and let it find its hand targets.
        /// </summary>
        public virtual void ChangedAvatar()
        {
            SetAvatarParent();
            var playerAvatar = AvatarManager.Instance.currentAvatar.GetComponent<PlayerAvatar>();
            if (playerAvatar)
            {
                playerAvatar.Setup();
            }
        }

        public virtual void SetAvatarParent()
        {
            var avatar = AvatarManager.Instance.currentAvatar;
            if (avatar && AvatarManager.Instance.avatarParent)
            {
                avatar.transform.SetParent(AvatarManager.Instance.avatarParent, false);
            }
        }

        public virtual void MovePlayerToLocation(Transform loc, bool hideCamera, Action callback = null)
        {
            if (loc)
            {
                lastPosition = loc.position;
                lastRotation = loc.eulerAngles;
                SetAvatarTransform(loc.position, loc.eulerAngles);
            }
            if (callback != null)
            {
                callback();
            }
        }

        protected void SetAvatarTransform(Vector3 pos, Vector3 rot)
        {
            var master = currentAvatarMasterTransform;
            if (master)
            {
                master.position = pos;
                master.eulerAngles = rot;
            }
        }

        public virtual Vector3 currentAvatarPosition
        {
            get { return currentAvatarMasterTransform.position; }
        }

        public virtual Vector3 currentAvatarRotation
        {
            get { return currentAvatarMasterTransform.eulerAngles; }
        }

        /// <summary>
        /// The transform that stands for the avatar: the avatar's own, else this setup's.
        /// </summary>
        public virtual Transform currentAvatarMasterTransform
        {
            get { return AvatarManager.Instance.currentAvatar ? AvatarManager.Instance.currentAvatar.transform : transform; }
        }
    }
}
