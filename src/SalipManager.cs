/*
 * Awards bonus coins when a vehicle leaves this trigger while the car's speed is at least 70. The
 * amount is shown in a pooled label parented to the car and added to ScoreManager.BonusCoin.
 */
using UnityEngine;

public class SalipManager : MonoBehaviour {

    public CarControl car;
    public BonusCoinInfo bonusInfo;
    private int bonus;

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (car.speed >= 70f)
            {
                // A vehicle whose parent's name contains that word is worth 5; any other is worth
                // 1.
                if (other.transform.parent.name.Contains("Pertamina"))
                {
                    bonus = 5;
                }
                else
                {
                    bonus = 1;
                }

                if (GameManager.MODE == eGameMode.TWO_WAY)
                {
                    // In TWO_WAY mode, a trigger placed at x above 1 doubles the bonus, so 5
                    // becomes 10.
                    if (transform.position.x > 1f)
                    {
                        bonus *= 2;
                    }
                }

                ShowBonus();
                ScoreManager.BonusCoin += bonus;
            }
        }
    }

    void ShowBonus()
    {
        BonusCoinInfo newBonus = bonusInfo.Spawn(new Vector3(0f, 7f, 0f));
        // The label is set on the spawned copy, since a copy that the pool reuses keeps its old value.
        newBonus.value.text = bonus.ToString();
        newBonus.transform.parent = car.transform;
    }
}
