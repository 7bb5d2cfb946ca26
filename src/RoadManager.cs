/*
 * Lays pooled road pieces end to end along z, 177.8 units apart. Start builds amount pieces. After
 * that, each piece that RoadClass recycles calls Rebuild, which adds one piece at the far end, so
 * the count stays steady. StageID in PlayerPrefs picks the prefab set.
 */
using UnityEngine;
using MEC;

public class RoadManager : MonoBehaviour {
    #region Public Variables
    public RoadClass[] roads;
    public RoadClass[] addRoads;

    public RoadClass[] panturaRoads;
    public RoadClass[] kampoengRoads;
    public RoadClass[] cipaliRoads;

    public int amount;
    #endregion

    #region Private Variables
    RoadClass road
    {
        get
        {
            // Out-of-range saved stages are clamped, and stage 0 takes the default branch.
            int id = Mathf.Clamp(PlayerPrefs.GetInt("StageID", 0), 0, 2);
            switch (id)
            {
                default:
                    return panturaRoads[Random.Range(0, panturaRoads.Length)];
                case 1:
                    return kampoengRoads[Random.Range(0, kampoengRoads.Length)];
                case 2:
                    return cipaliRoads[Random.Range(0, cipaliRoads.Length)];
            }
        }
    }

    RoadClass addRoad
    {
        get
        {
            int id = Mathf.Clamp(PlayerPrefs.GetInt("StageID", 0), 0, 2);
            return addRoads[id];
        }
    }

    float length, index;
    Vector3 currentPosition;
    

    // Singleton utility
    static RoadManager _instance;
    #endregion

    #region Unity Functions
    void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start () {
        length = 177.8f;
        for (int i = 0; i < amount; i++)
        {
            BuildRoad();
        }

	}
    #endregion

    #region Spawn Roads

    void BuildRoad()
    {
        currentPosition.z = index * length;
        Transform newRoad;
        newRoad = road.transform.Spawn(currentPosition);
        newRoad.eulerAngles = road.transform.rotation.eulerAngles;
        
        index++;
    }

    void BuildAdditional()
    {
        // An additional piece goes one length past index, and index then jumps by 3. At index 15
        // it sits at 16 × 177.8, and the next road goes at 18 × 177.8.
        currentPosition.z = index * length + length;
        Transform newRoad = addRoad.transform.Spawn(currentPosition);
        newRoad.eulerAngles = road.transform.rotation.eulerAngles;
        index+=3;
    }
    #endregion
	
    public static void Rebuild()
    {
        // Start leaves index at amount. From there, every multiple of 15 gets an additional piece
        // instead of a regular one.
        if (_instance.index % 15 == 0) _instance.BuildAdditional();
        else _instance.BuildRoad();
    }
}
