using UnityEngine;
using UnityEngine.UI;

public class ButtonBuy : MonoBehaviour
{
    public Button btn;
    public int price;
    private string audioID = string.Empty;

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
        // A positive diff means the player cannot pay, and diff is the coin shortfall passed to the
        // offer.
        var diff = price - MemoryManager.Instance.Coin;
        if (diff > 0)
        {
            UIMenuManager.Instance.SetIAPOffer(diff);
            AudioController.Play("NotEnough");
        }
        else
        {
            // audioID stays empty here, so a successful check plays an empty ID.
            AudioController.Play(audioID);
        }
    }
}
