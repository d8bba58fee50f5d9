/*
 * Keeps Warpable objects inside a box by moving any that leave this trigger to the opposite face.
 * The box is treated as a cube whose half-width comes from this object's x scale. Each axis is
 * tested on its own, so leaving through a corner can shift an object along two or three axes at
 * once.
 */
using TELVEZO.SuperPivot;
using UnityEngine;

namespace TELVEZO
{
  public class PositionWrap : MonoBehaviour
  {
    private float distanceLimit = 1000;
    private void Awake()
    {
      distanceLimit = transform.localScale.x / 2;
    }

    private void OnTriggerExit(Collider other)
    {
      if (other.GetComponent<Warpable>())
      {
        if (other.transform.position.x < -distanceLimit)
        {
          Warp(other.gameObject, Vector3.right);
        }
        else if (other.transform.position.x > distanceLimit)
        {
          Warp(other.gameObject, Vector3.left);
        }

        if (other.transform.position.y < -distanceLimit)
        {
          Warp(other.gameObject, Vector3.up);
        }
        else if (other.transform.position.y > distanceLimit)
        {
          Warp(other.gameObject, Vector3.down);
        }

        if (other.transform.position.z < -distanceLimit)
        {
          Warp(other.gameObject, Vector3.forward);
        }
        else if (other.transform.position.z > distanceLimit)
        {
          Warp(other.gameObject, Vector3.back);
        }
      }
    }

    private void Warp(GameObject go, Vector3 direction)
    {
      // With an x scale of 200 the limit is 100, so an object at x = -101 moves to 99.
      go.transform.position += direction * distanceLimit * 2;

      go.GetComponent<Warpable>().Warp();
    }
  }
}
