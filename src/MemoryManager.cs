/*
 * Persistent singleton for the save data. Coin reads and writes SaveLoad.data directly, and
 * UseMoney and GetMoney save immediately. The data is loaded in Start, so SaveLoad.data may not be
 * ready for calls made in Awake.
 */
using UnityEngine;

public class MemoryManager : MonoBehaviour
{
    public static MemoryManager Instance;

    public int Coin
    {
        get { return SaveLoad.data.coin; }
        set { SaveLoad.data.coin = value; }
    }

    public GameData data;

    void Awake()
    {
        // A second copy destroys itself, so the first instance lives on across scene loads.
        if (Instance != null && Instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        SaveLoad.Load();
        data = SaveLoad.data;
    }

    public bool IsUnlocked(int id)
    {
        return SaveLoad.data.unlocked[id];
    }

    public BusUpgrade GetBusUpgrade(int id)
    {
        if (IsUnlocked(id))
        {
            return SaveLoad.data.busStats[id];
        }
        // Locked buses give null, so callers must check.
        return null;
    }

    public void UseMoney(int value)
    {
        Coin -= value;
        SaveLoad.Save();
    }

    public void GetMoney(int value)
    {
        Coin += value;
        SaveLoad.Save();
    }
}
