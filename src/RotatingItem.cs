/*
 * Turns the object by rotationSpeed degrees about each axis every physics step.
 */
using UnityEngine;

public class RotatingItem : MonoBehaviour {
    public Vector3 rotationSpeed;

    void FixedUpdate()
    {
        transform.Rotate(rotationSpeed);
    }
}
