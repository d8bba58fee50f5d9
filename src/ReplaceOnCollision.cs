/*
 * When a collision's relative speed exceeds breakForce, spawns prefab at this object's position
 * and rotation and destroys this object.
 */
using UnityEngine;

public class ReplaceOnCollision : MonoBehaviour
{
    public GameObject prefab;
    public float breakForce = 50;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.relativeVelocity.magnitude > breakForce)
        {
            Instantiate(prefab, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
