/*
 * Plays the TakeOver sound when a vehicle leaves this trigger while the car's speed is at least
 * 70.
 */
using UnityEngine;

public class TakeOver : MonoBehaviour {
    public CarControl car;
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (car.speed >= 70f)
            {
                AudioController.Play("TakeOver");
            }
        }
    }
}
