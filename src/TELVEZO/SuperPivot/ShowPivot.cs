/*
 * Draws an editor gizmo sphere at this object's origin, sized in local units because the gizmo
 * matrix follows the transform.
 */
using UnityEngine;

namespace TELVEZO.SuperPivot
{
  public class ShowPivot : MonoBehaviour
  {
    public bool visible = true;
    public Color color = Color.yellow;
    public float radius = 0.05f;

    void OnDrawGizmos()
    {
      if (visible)
      {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = color;
        Gizmos.DrawSphere(Vector3.zero, radius);
      }
    }
  }
}
