using UnityEngine;

/// <summary>
/// Marker only; GenerateEmptyCars spawns cars at these child positions.
/// </summary>
public class PointsForEmptyCars : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
