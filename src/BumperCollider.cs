/*
 * Reacts to the bus bumper hitting anything tagged Vehicle. It plays a sound, may take health from
 * the player, and halves the car's speed on every such hit, hard or not. The car is read from
 * PlayerController.Car in Start, which replaces any value set in the inspector.
 */
using UnityEngine;

public class BumperCollider : MonoBehaviour
{
    public PlayerController player;
    public CarControl car;

    // Start is called before the first frame update
    void Start()
    {
        car = PlayerController.Car;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Vehicle"))
        {
            // A hit costs health only above 55 speed, and only when this vehicle's name differs
            // from the last one hit. Reading Speed here may also advance the car's speed for this
            // physics step.
            if (car.Speed > 55f && player.crashName != other.transform.name)
            {
                player.crashName = other.transform.name;
                // Names containing Pertamina, or health at or below 1, take away the full
                // maxHealth; other hard hits take 1.
                if (player.crashName.Contains("Pertamina") || player.health <= 1f)
                {
                    AudioController.Play("Explode");
                    player.ReduceHealth(player.maxHealth);
                }
                else
                {
                    AudioController.Play("Crash");
                    player.ReduceHealth(1f);
                }
            }
            else
            {
                AudioController.Play("Scratch");
            }
            car.speed *= 0.5f;
        }
    }
}
