/*
 * When a road piece leaves the Limit trigger, it has a new piece built and returns itself to the
 * pool.
 */
using UnityEngine;

public class RoadClass : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Limit"))
        {
            RoadManager.Rebuild();
            this.Recycle();
        }
    }
}
