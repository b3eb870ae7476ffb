/*
 * Tracks one racer's checkpoint progress, place and lap, and respawns it when stuck. Otmetka
 * triggers call SetLastOtmetka; each accepted checkpoint raises summari, and place is one plus the
 * number of other racers in the shared static list_cars with an equal or higher count. Passing the
 * checkpoint named Start adds a lap; past RacingLevelInit.lapsCount the player's result goes to
 * AdapterToTemplate and the racer's controls stop.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityStandardAssets.Vehicles.Car;

public class LastOtmetka : MonoBehaviour {
	Transform last_otm, next_otm;
	float stuck_time, respawn_intr = 2;
	Rigidbody rb;
	int cur_place = 1;
	int summari;
	public int Cur_place {
		get {
			return cur_place;
		}
	}
	public int Summari {
		get {
			return summari;
		}
	}

	public int Cur_lap {
		get {
			return cur_lap;
		}
	}

	public int Id {
		get {
			return id;
		}
	}

	public bool Is_ai {
		get {
			return is_ai;
		}
	}

	int cur_lap;
	int id;
	bool is_ai;

	public static List<LastOtmetka> list_cars;

	public Transform CurOtmetkaTarget {
		get {
			return curOtmetkaTarget;
		}
	}

	Transform curOtmetkaTarget;

	DZHumanController dzhc;

	Vector3 lastPos, calcVel;

	Vector3 startPos;
	Quaternion startRot;

	// Use this for initialization
	void Start () {
		startPos = transform.position;
		startRot = transform.rotation;

		lastPos = transform.position;
		calcVel = Vector3.zero;

		dzhc = GetComponent<DZHumanController> ();



		if (list_cars == null) {
			list_cars = new List<LastOtmetka>();
		}
		list_cars.Add(this);

		rb = GetComponent<Rigidbody>();
		curOtmetkaTarget = GameObject.Find ("Start").transform;
		// Id is the list size after adding, so ids start at 1 in registration order.
		id = list_cars.Count;
	}

	public void SetControl(bool isAi) {
		is_ai = isAi;
		GetComponent<CarAIControl> ().enabled = false;
		GetComponent<CarUserControl> ().enabled = false;


	}

	public void LockControll() {
		GetComponent<CarAIControl> ().enabled = false;
		GetComponent<CarUserControl> ().enabled = false;
		// The last Move argument of 1 applies full handbrake with zero steering and throttle.
		GetComponent<CarController> ().Move (0, 0, 0, 1f);
	}

	public void UnlockControll () {
		GetComponent<CarController> ().Move (0, 0, 0, 0f);
		if (is_ai) {
			GetComponent<CarAIControl> ().enabled = true;
		} else {
			GetComponent<CarUserControl> ().enabled = true;
		}
	}

	void FixedUpdate () {
		calcVel = (transform.position - lastPos) / Time.fixedDeltaTime;
		lastPos = transform.position;

		// Only counts while seated in a car; staying under 2 units per second for more than
		// respawn_intr seconds triggers Respawn.
		if (calcVel.magnitude < 2 && dzhc.carSitting != null) {
			stuck_time += Time.fixedDeltaTime;
		} else {
			stuck_time = 0;
		}

		if (stuck_time > respawn_intr) {
			Respawn ();
			stuck_time = 0;
		}

	}

	void Respawn () {
		if (last_otm != null) {
			if (transform.GetComponent<DZUserHumanControll>().enabled || transform.GetComponent<DZAIHumanControl>().enabled) {
				if (dzhc.carSitting == null) {
					// On foot the racer is placed between -6 and 5 units sideways of the last
					// checkpoint, facing along it.
					transform.position = last_otm.position + transform.right * Random.Range (-6, 6);
					transform.forward = last_otm.forward;
					transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
				} else {
					dzhc.carSitting.transform.root.position = last_otm.position + transform.right * Random.Range (-6, 6);
					dzhc.carSitting.transform.root.forward = last_otm.forward;
					dzhc.carSitting.transform.root.GetComponent<Rigidbody>().velocity = Vector3.zero;
					dzhc.carSitting.transform.root.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				}
			} else {
				transform.position = startPos;
				transform.rotation = startRot;
			}
		} else {
			transform.position = startPos;
			transform.rotation = startRot;
		}
	}

	public void SetLastOtmetka(Transform otmetka) {
		// The first checkpoint always counts; later ones only if they are the chosen next one.
		if (last_otm == null || next_otm.GetInstanceID() == otmetka.GetInstanceID()) {
			summari += 1;

			cur_place = 1;
			foreach (LastOtmetka a in list_cars) {
				if (Id != a.Id) {
					// Ties rank below: with counts 5, 5 and 3, both racers at 5 get place 2, since
					// each sees the other as equal.
					if (a.Summari >= Summari) {
						cur_place++;
					}
				}

			}


			if (otmetka.name == "Start") {
				cur_lap++;
			}

			// With lapsCount 2 the race ends when cur_lap reaches 3, the third pass through Start.
			if (cur_lap > RacingLevelInit.lapsCount) {
				if (GetComponent<DZUserHumanControll>().enabled) {
					if (cur_place == 1) {
						if (RacingLevelBtn.targetProgress > PlayerPrefs.GetInt("gameProgress")) {
							PlayerPrefs.SetInt ("gameProgress", RacingLevelBtn.targetProgress);
							AchievementsManager.AddProgress ("id2", 1);
						}
						AdapterToTemplate.RacingComplete (true);
						if(GetComponent<DZHumanController>() && GetComponent<DZHumanController>().carSitting == null) {
							AchievementsManager.AddProgress ("id1", 1);
						}
					} else {
						AdapterToTemplate.RacingComplete (false);
					}
				}
				GetComponent<DZAIHumanControl>().enabled = false;
				GetComponent<DZUserHumanControll>().enabled = false;
				GetComponent<DZHumanController>().MoveForward = 0;
				GetComponent<DZHumanController>().MoveTurn = 0;


				if (GetComponent<DZHumanController>().carSitting) {
					GetComponent<DZHumanController>().MoveUp = -1;
				}
			}
		} else if (last_otm.GetInstanceID() != otmetka.GetInstanceID()) {
			Respawn();
			return;
		}

		last_otm = otmetka;
		// The next checkpoint is picked at random among the branches.
		next_otm = otmetka.GetComponent<Otmetka> ().GetNextOtmetka ().transform;
		curOtmetkaTarget = next_otm;
	}
}
