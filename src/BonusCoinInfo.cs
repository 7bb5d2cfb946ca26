using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N coins" pop-up shown over the bus; it goes back to the pool after showTime seconds.
/// </summary>
public class BonusCoinInfo : MonoBehaviour
{
    public Text value;
    public float showTime = 1f;

    void OnEnable()
    {
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        this.Recycle();
    }
}
