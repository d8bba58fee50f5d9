/*
 * Spins the object every frame around its own X, Y or Z axis, as direction selects.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    [SerializeField] public enum AXIS_DIRECTION : int
    {
        X,
        Y,
        Z
    }

    public float speed;
    public AXIS_DIRECTION direction;

    private float speedMultiplier = 0.1f;
    private Transform meTransform;

    private void Start()
    {
        meTransform = transform;
    }

    private void Update()
    {
        var axis = direction == AXIS_DIRECTION.Y ? Vector3.up : direction == AXIS_DIRECTION.X ? Vector3.right : Vector3.forward;
        // The turn in degrees per second is speed times 0.1, so speed 100 turns 10 degrees each
        // second.
        transform.Rotate(axis, speed * speedMultiplier * Time.deltaTime);
    }
}
