/*
 * Scene setup for a run. Awake reads the game mode from prefs; Start picks the bus mesh and
 * material, places the first fuel barrel in fuel mode, and sets up the UI. It also places each
 * later barrel and raises the static game-over event.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class GameManager : MonoBehaviour
{
    public delegate void GameOverEventHandler();
    public static event GameOverEventHandler OnGameOver;
    public static eGameMode MODE = eGameMode.RUSH;
    public static GameManager Instance;
    public MeshFilter busFilter;
    public Mesh[] meshVariation;
    public MeshRenderer busRenderer;
    public Material[] busMaterial;

    public int totalFuel = 1;
    public float minCD;
    public float maxCD;
    public float cdValue;
    public GameObject fuelBarrel;
    public List<float> xSpawnPosition;

    void Awake()
    {
        Instance = this;
        // Pref 0 is fuel, 1 is rush and 2 is two-way. Any other value leaves MODE as it was, since
        // the field is static.
        var gameMode = PlayerPrefs.GetInt("Mode", 0);
        switch (gameMode)
        {
            case 0:
                MODE = eGameMode.FUEL;
                break;
            case 1:
                MODE = eGameMode.RUSH;
                break;
            case 2:
                MODE = eGameMode.TWO_WAY;
                break;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        int i = PlayerPrefs.GetInt("Bus");

        // A locked bus falls back to bus 0 for the material.
        if(!MemoryManager.Instance.IsUnlocked(i))
        {
            i = 0;
        }

        // If body variants are not unlocked for this bus, the saved body is reset to 0 before it
        // is read.
        if (!SaveLoad.data.shdUnlocked[i])
        {
            PlayerPrefs.SetInt("BusBody", 0);
        }

        int b = PlayerPrefs.GetInt("BusBody", 0);
        busFilter.mesh = meshVariation[b];
        busRenderer.material = busMaterial[i];

        // Body 0 keeps the brake at scale 1; other bodies stretch it to 1.2 in y.
        Vector3 sc = new Vector3(1f, b == 0 ? 1f : 1.2f, 1f);
        PlayerController._Instance.brake.localScale = sc;

        if (MODE == eGameMode.FUEL)
        {
            SpawnFuel();
        }
        UIManager.Instance.SetUI(MODE);
    }

    public void SpawnFuel()
    {
        Vector3 pos = Vector3.zero;
        pos.x = xSpawnPosition[Random.Range(0, xSpawnPosition.Count)];
        pos.y = fuelBarrel.transform.position.y;
        // Example: totalFuel 2 and Distance 1.5 give z = 1600 + 1200 = 2800.
        pos.z = 800 * totalFuel + 800f * ScoreManager.Distance;
        fuelBarrel.transform.Spawn(pos);
        // Counting up pushes every next barrel at least 800 further.
        totalFuel++;
    }

    private void ResetFuelCD()
    {
        cdValue = Random.Range(minCD, maxCD);
    }

    public static void GameOver()
    {
        // The event is raised only when it has subscribers.
        if (OnGameOver != null)
            OnGameOver();
    }
}
