/*
 * Every five seconds, spawns a random car prefab at a random PointsForEmptyCars child while there
 * are fewer than three more CarControllers than DZHumanControllers.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class GenerateEmptyCars : MonoBehaviour {
	public Transform[] carsPrefs;
	PointsForEmptyCars[] points;
	
	float timeStamp;
	float interval = 5;

	// Use this for initialization
	void Start () {
		points = GetComponentsInChildren<PointsForEmptyCars> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time > timeStamp) {
			// E.g. 4 humans and 6 cars: 4 + 3 = 7 > 6, so one spawns.
			if (FindObjectsOfType (typeof(DZHumanController)).Length + 3 > FindObjectsOfType (typeof(CarController)).Length) {
				Transform p = points [Random.Range (0, points.Length)].transform;
				Instantiate (carsPrefs [Random.Range (0, carsPrefs.Length)], p.position, p.rotation);
			}
			timeStamp = Time.time + interval;
		}
	}
}
