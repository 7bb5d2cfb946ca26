/*
 * Bobs the object through the heights in yPointPos in turn, moving on once within 0.1 and wrapping
 * to the first. x and z stay as they were on enable, and the array must not be empty.
 */
using UnityEngine;

public class FloatingItem : MonoBehaviour {
    public float speed;
    public float[] yPointPos;
    public Vector3 targetPosition;
    public int posIndex;

    void OnEnable()
    {
        targetPosition = transform.position;
        targetPosition.y = yPointPos[posIndex];
    }

    void FixedUpdate()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * speed);
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            posIndex = (posIndex + 1) % yPointPos.Length;
            targetPosition.y = yPointPos[posIndex];
        }
    }
}
