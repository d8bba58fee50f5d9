/*
 * Groups the behaviours and GameObjects of one VR setup type so Activate and Deactivate switch
 * them all together. OnValidate, run by the editor, assigns the VRTK avatar setup when a setup
 * type is chosen but no avatar setup is.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO {
    public class VRSetup : MonoBehaviour {

        public VRSetupType type;
        public AvatarSetupType avatarSetupType;
        public MonoBehaviour[] behaviorsOnActive;
        public GameObject[] gameobjectsOnActive;

        public void Activate()
        {
            SetActive(true);
        }

        public void Deactivate()
        {
            SetActive(false);
        }

        void SetActive(bool active)
        {
            foreach (var behaviour in behaviorsOnActive)
            {
                behaviour.enabled = active;
            }
            foreach (var go in gameobjectsOnActive)
            {
                go.SetActive(active);
            }
        }

        private void OnValidate()
        {
            if (type != VRSetupType.NONE && avatarSetupType == AvatarSetupType.NONE)
            {
                // Any type other than NONE requires an avatar setup, so NONE is replaced here.
                avatarSetupType = AvatarSetupType.VRTK;
            }
        }
    }
}
