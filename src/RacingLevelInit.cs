/*
 * Spawns the race grid when the race scene starts. Static fields carry settings set from the menu
 * across the scene load: lap count, AI count, upgrades and rewards. Start places the player's car
 * first and then the AI cars. Each car is paired with a character that is seated in it and given
 * user or AI control.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Car;

public class RacingLevelInit : MonoBehaviour {

	public Transform[] carsPrefs;
	public Transform[] charPrefs;

	public Transform playersCar;
	public Transform playersChar;

	public static Transform playersCarInst;
	public static int selectedCar;

	public static int lapsCount = 5;
	public static int aiCarsCount = 19;
	public static float armorUpgr = 1f;
	public static float motorUpgr = 1f;

	public static int bonuceForVictory = 1000;
	public static int shtrafForLose   = 1000;

	public float maxSpeed = 100;
	public float minSpeed = 70;

	// Use this for initialization
	void Start () {
		// Clears the static car list left over from a previous race.
		LastOtmetka.list_cars = null;
		if (playersCarInst != null) {
			// A car chosen earlier replaces the one set in the inspector.
			playersCar = playersCarInst;
		}

		if (playersChar != null && playersCar != null) {
			// The player starts 5 units behind the spawner.
			GenerateCar (playersCar, playersChar, transform.position - (transform.forward * 5), true);
		}

		for (int i = 0; i < aiCarsCount; i++) {
			// AI cars fill rows of five, 20 units apart, with columns 5 units apart centred on the
			// spawner. For i=7, i/5 is 1, so the car is 20 units ahead, and (7%5)-2 is 0, so it
			// sits in the middle column.
			GenerateCar (carsPrefs [Random.Range (0, carsPrefs.Length)], charPrefs [Random.Range (0, charPrefs.Length)], transform.position + transform.forward * 20 * (i/5) + transform.right * 5 * ((i % 5) - 2));
		}
	}

	/// <summary>
	/// Both prefabs need the components fetched below, or the call throws. Car and character spawn
	/// at the same point with the spawner's rotation.
	/// </summary>
	private void GenerateCar(Transform car, Transform chr, Vector3 pos, bool isPlayerControl = false) {
		Transform curCar = Object.Instantiate (car, pos, transform.rotation);
		Transform curChr = Object.Instantiate (chr, pos, transform.rotation);

		curChr.GetComponent<DZUserHumanControll>().enabled = isPlayerControl;
		// Exactly one of the two control scripts stays on, so a character is steered either by the
		// user or by AI.
		curChr.GetComponent<DZAIHumanControl>().enabled = !isPlayerControl;

		curChr.GetComponent<DZHumanController> ().carSitting = curCar.GetComponentInChildren<SitPlaceCar>();
		curChr.GetComponent<DZHumanController> ().GetInTheCar();
		if (isPlayerControl) {
			// With the default motorUpgr of 1, the player's car starts at 1 unit per second, while
			// AI cars start at 15.
			curCar.GetComponent<Rigidbody>().velocity = curCar.transform.forward * motorUpgr;
			curCar.GetComponent<CarController> ().motor_bonuce = motorUpgr;
			curCar.GetComponent<DestrSysRoot> ().armored = armorUpgr;
		} else {
			curCar.GetComponent<Rigidbody>().velocity = curCar.transform.forward * 15;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
