using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// An arrow nocked from its notch. The notch's clone, its holder, stays hidden while the arrow sits on the
    /// bow; loosed, the holder takes the arrow back and flies with it, and the first thing it hits keeps it,
    /// stuck through the holder's ArrowNotch.
    /// </summary>
    public class Arrow : MonoBehaviour
    {
        private GameObject arrowHolder;
        private bool inFlight;

        public void SetArrowHolder(GameObject holder)
        {
            arrowHolder = holder;
            arrowHolder.SetActive(false);
        }

        public void OnNotch()
        {
            inFlight = false;
        }

        public void Fired(float speed)
        {
            arrowHolder.transform.SetPositionAndRotation(transform.position, transform.rotation);
            arrowHolder.SetActive(true);
            transform.SetParent(arrowHolder.transform);

            Rigidbody body = arrowHolder.GetComponent<Rigidbody>();
            body.isKinematic = false;
            body.velocity = transform.forward * speed;
            inFlight = true;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!inFlight) return;

            inFlight = false;
            arrowHolder.transform.SetParent(collision.transform);
            arrowHolder.GetComponent<ArrowNotch>().StickToObject();
        }
    }
}
