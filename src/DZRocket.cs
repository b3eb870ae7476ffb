/*
 * Moves a homing rocket forward at a fixed speed. It locks onto the nearest other car ahead and
 * explodes near that car or when something is just in front of it.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class DZRocket : MonoBehaviour {
	public Transform vzriv;

	public CarController parent;

	private Transform targetKill;

	private float searchTime = 0f;
	private float speed = 50f;

	private float radiusPodriv = 3;
	private float serachInterval = 1;
	// Use this for initialization
	void Start () {
		// The rocket expires after 10 seconds even if it never hits anything; the first target
		// search waits 0.3 seconds.
		Destroy (gameObject, 10f);
		searchTime = Time.time + 0.3f;
	}
	
	void FixedUpdate () {
		if (targetKill) {
			transform.LookAt(targetKill);
			// Reaching within 3 units of the target spawns the explosion and ends this step, so
			// the move and raycast below are skipped.
			if (Vector3.Distance (transform.position, targetKill.position) < radiusPodriv) {
				Instantiate (vzriv, transform.position, Quaternion.identity);
				Destroy (gameObject);
				return;
			}
		} else {
			if (Time.time > searchTime) {
				// Searches repeat once per second while there is no target.
				searchTime = Time.time + serachInterval;

				CarController[] list = FindObjectsOfType <CarController> ();

				foreach (CarController item in list) {
					// parent must be assigned before the first search; it excludes the launching
					// car, and only cars within 100 units count.
					if ((item.GetInstanceID () != parent.GetInstanceID ()) && (Vector3.Distance (transform.position, item.transform.position) < 100)) {
						// A positive local z means the car is in front of the rocket's facing.
						if (transform.InverseTransformPoint (item.transform.position).z > 0) {
							if (targetKill) {
								// Keeps the closest candidate from this scan.
								if (Vector3.Distance (transform.position, item.transform.position) < Vector3.Distance (transform.position, targetKill.position)) {
									targetKill = item.transform;
								}
							} else {
								targetKill = item.transform;
							}
						}
					}
				}
			}
		}

		// At 50 units per second and a 0.02 step, the rocket advances 1 unit.
		transform.position += transform.forward * speed * Time.fixedDeltaTime;

		// Anything within 5 units straight ahead detonates the rocket, target or not.
		if (Physics.Raycast(transform.position, transform.forward, 5)) {
			Instantiate (vzriv, transform.position, Quaternion.identity);
			Destroy (gameObject);
		}

	}
}
