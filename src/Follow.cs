/*
 * Eases toward target minus the offset measured at Start, closing more of the gap each frame as
 * speed rises.
 */
using UnityEngine;

public class Follow : MonoBehaviour {

    public Transform target;
    public float speed;
    private Vector3 offset;
    void Start()
    {
        offset = target.transform.position - transform.position;
    }

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target.transform.position - offset, Time.deltaTime * speed);
    }
}
