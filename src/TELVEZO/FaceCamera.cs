using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Turns the object to face a target: the assigned one, else the main camera. If the main camera is
    /// missing, Update keeps retrying until it appears.
    /// </summary>
    public class FaceCamera : MonoBehaviour
    {
        public Transform target;

        private Transform targetTransform;

        private void OnEnable()
        {
            if (target)
            {
                targetTransform = target;
            }
            else if (Camera.main)
            {
                targetTransform = Camera.main.transform;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (targetTransform)
            {
                transform.LookAt(targetTransform);
            }
            else if (Camera.main)
            {
                targetTransform = Camera.main.transform;
            }
        }
    }
}
