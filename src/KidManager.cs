/*
 * Spawns a random kid group from the pool every 10 seconds of play, after the tutorial ends. It is
 * paused by the pause and game-over states, and it holds the list of active groups that KidGroup
 * maintains.
 */
using System.Collections.Generic;
using UnityEngine;

public class KidManager : MonoBehaviour
{
    public static KidManager Instance;
    public KidGroup[] prefab;
    public Transform spawnTransform;
    public List<KidGroup> groups = new List<KidGroup>();

    float spawnCD = 10f;

    void Awake()
    {
        Instance = this;        
    }

    // Update is called once per frame
    void Update()
    {
        if (UIManager.GameState == eGameState.STATE_OVER || UIManager.GameState == eGameState.STATE_PAUSE || !TutorialManager.FinishTut)
        {
            return;
        }
        // The timer is set back to 10 right after each spawn, so it never stops.
        if (spawnCD > 0f)
        {
            spawnCD -= Time.deltaTime;
            if (spawnCD <= 0f)
            {
                SpawnKid();
                spawnCD = 10f;
            }
        }
    }

    public void SpawnKid()
    {
        Vector3 pos = spawnTransform.position; 
        // Ten values split evenly between the left side at -18 and the right side at 18.
        int i = Random.Range(0, 10);
        if (i < 5)
        {
            pos.x = -18f;
        }
        else
        {
            pos.x = 18f;
        }
        pos.y = 0f;
        i = Random.Range(0, prefab.Length);
        Transform kid = prefab[i].transform.Spawn(pos);
        // The yaw is pos.x times 10, giving -180 or 180 degrees.
        kid.eulerAngles = new Vector3(0f, pos.x*10f, 0f);

    }
}
