/*
 * Upgrade button for the bus and stat currently selected in UIMenuManager. On click it prices the
 * next level, opens the coin offer with the shortfall when coins are short, and otherwise plays
 * the upgrade sound. No coins are spent here.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonUpgrade : MonoBehaviour
{
    public Button btn;
    private string audioID = "BusUpgrade";

    void Awake()
    {
        btn = GetComponent<Button>();
    }

    void OnEnable()
    {
        btn.onClick.AddListener(() =>
        {
            CheckMoney();
        });
    }

    void OnDisable()
    {
        btn.onClick.RemoveAllListeners();
    }

    private void CheckMoney()
    {
        // A positive diff means the player cannot pay, and the shortfall is passed to the IAP
        // offer.
        var diff = UpgradePrice() - MemoryManager.Instance.Coin;
        // Worked example: cost 500 and Coin 320 give diff 180, so the offer is asked for 180
        // coins.
        if (diff > 0)
        {
            UIMenuManager.Instance.SetIAPOffer(diff);
            AudioController.Play("NotEnough");
        }
        else
        {
            AudioController.Play(audioID);
        }
    }

    private int UpgradePrice()
    {
        // busStats is indexed by currentBus, and each stat's current level indexes its cost table,
        // so a maxed level must still have an entry.
        var bus = SaveLoad.data.busStats[UIMenuManager.Instance.currentBus];
        Debug.Log(UIMenuManager.Instance.currentBus + " " + UIMenuManager.Instance.activeStats);
        int ret = 0;
        // 0 prices bus.str from strUpgradeCost; 1 to 3 price spd, hnd and brk from
        // elseUpgradeCost. Any other value leaves the price 0, so diff is never positive.
        switch (UIMenuManager.Instance.activeStats)
        {
            case 0:
                ret = BalancingLibrary.Instance.strUpgradeCost[bus.str];
                break;
            case 1:
                ret = BalancingLibrary.Instance.elseUpgradeCost[bus.spd];
                break;
            case 2:
                ret = BalancingLibrary.Instance.elseUpgradeCost[bus.hnd];
                break;
            case 3:
                ret = BalancingLibrary.Instance.elseUpgradeCost[bus.brk];
                break;
        }
        return ret;
    }
}
