using UnityEngine;

/// <summary>
/// Upgrade prices and the stat at each level. Each value table is one entry longer than its cost
/// table: the last entry is the maxed level.
/// </summary>
public class BalancingLibrary : MonoBehaviour
{
    public static BalancingLibrary Instance;

    public int[] strUpgradeCost = new int[] { 1000, 2500, 5000 };
    public int[] elseUpgradeCost = new int[] { 500, 1000, 2000, 4000 };

    public float[] strValue = new float[] { 3, 4, 5, 6 };
    public float[] spdValue = new float[] { 75, 80, 90, 100, 110 };
    public float[] handlValue = new float[] { 1f, 1.25f, 1.5f, 1.75f, 2f };
    public float[] brkValue = new float[] { 1f, 1.5f, 2f, 2.5f, 3f };

    void Awake()
    {
        Instance = this;
    }
}
