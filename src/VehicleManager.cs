using UnityEngine;
using MEC;

/// <summary>
/// Placeholder behaviour with empty hooks; it currently does nothing.
/// </summary>
public class VehicleManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
