/*
 * Garage screen for browsing car prefabs and buying cars, armor and motor upgrades and rockets
 * with gold, all stored in PlayerPrefs. Each purchase edits the arrays, calls Save, then
 * SelectCar, which reloads from PlayerPrefs through Load, refreshes labels, swaps the shown car
 * instance and writes the prefab and upgrade multipliers into RacingLevelInit statics for the
 * race.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageCars : MonoBehaviour {
	public Transform[] carsPrefs;
	public int[] carsPrices;
	public bool[] carsIsByed;
	public int[] motorUpgrades;
	public int[] armorUpgrades;
	public int selectedCar = 0;
	public int rocketCount;

	public Text price;
	public Text armor;
	public Text motor;
	public Text rocketCountText;

	public Transform btnBayCar;
	public Transform btnApplyCar;

	public Transform btnUpArmor;
	public Transform btnUpPower;

	Transform curCar;

	// Use this for initialization
	void Start () {
		// GetInt returns 0 when the key is missing, so a fresh save starts on car 0, which Load
		// always marks as owned.
		selectedCar = PlayerPrefs.GetInt("SelectedCarIndex");
		SelectCar(selectedCar);
	}

	public static int GetRocketCount() {
		return PlayerPrefs.GetInt("RocketCount");
	}

	public static void SetRocketCount(int i) {
		PlayerPrefs.SetInt("RocketCount", i);
	}

	public void SelectNextCar() {
		// Steps the index down, wrapping from 0 to the last prefab; SelectPrevCar steps up and
		// wraps back to 0.
		selectedCar--;
		if (selectedCar < 0) {
			selectedCar = carsPrefs.Length - 1;
		}
		SelectCar(selectedCar);
	}
	
	public void SelectPrevCar() {
		selectedCar++;
		if (selectedCar >= carsPrefs.Length) {
			selectedCar = 0;
		}
		SelectCar(selectedCar);
	}
	
	void SelectCar(int iCar) {
		// Load runs first and overwrites ownership, upgrades and rocket count from PlayerPrefs, so
		// any change must be saved before calling SelectCar or it is lost.
		Load ();
		iCar = selectedCar = Mathf.Clamp(iCar, 0, carsPrefs.Length - 1);
		armor.text = "" + armorUpgrades[selectedCar];
		motor.text = "" + motorUpgrades[selectedCar];
		rocketCountText.text = "" + rocketCount;

		if (curCar != null)
			Destroy(curCar.gameObject);

		curCar = Instantiate (carsPrefs[iCar], Vector3.zero, new Quaternion ());
		RacingLevelInit.playersCarInst = carsPrefs[iCar];
		// Each upgrade level adds 30 percent: level 0 gives 1.0, level 10 gives 1 + 10 × 0.3 =
		// 4.0.
		RacingLevelInit.armorUpgr = 1 + armorUpgrades [iCar] * 0.3f;
		RacingLevelInit.motorUpgr = 1 + motorUpgrades [iCar] * 0.3f;

		if (carsIsByed[iCar]) {
			price.enabled = false;
			btnApplyCar.gameObject.SetActive (true);
			btnBayCar.gameObject.SetActive (false);

			// Only an owned car is stored as the selection, so browsing onto an unowned car keeps
			// the last owned index saved.
			PlayerPrefs.SetInt("SelectedCarIndex", selectedCar);

		} else {
			btnApplyCar.gameObject.SetActive (false);
			btnBayCar.gameObject.SetActive (true);
			price.enabled = true;
			price.text = "" + carsPrices[iCar];
		}

	}

	public void BaySelectedCar() {
		if (AchievementsManager.CurrentGold >= carsPrices [selectedCar]) {
			AchievementsManager.RemoveGold (carsPrices [selectedCar]);

			carsIsByed [selectedCar] = true; 
			Save();
			SelectCar(selectedCar);
		}
	}

	public void BayArmor() {
		if (AchievementsManager.CurrentGold >= 500 && armorUpgrades[selectedCar] < 10) {
			armorUpgrades [selectedCar]++;
			AchievementsManager.RemoveGold (500);
			Save();
			SelectCar(selectedCar);
		}
	}

	public void BayPower() {
		if (AchievementsManager.CurrentGold >= 500 && motorUpgrades[selectedCar] < 10) {
			motorUpgrades [selectedCar]++;
			AchievementsManager.RemoveGold (500);
			Save();
			SelectCar(selectedCar);
		}
	}

	public void BayRocket() {
		if (AchievementsManager.CurrentGold >= 100) {
			rocketCount++;
			AchievementsManager.RemoveGold (100);
			Save();
			SelectCar(selectedCar);
		}
	}

	void Save () {
		for (int i = 0; i < carsIsByed.Length; i++) {
			PlayerPrefs.SetInt("carsBayed_" + i, carsIsByed[i]?1:0);
		}

		for (int i = 0; i < motorUpgrades.Length; i++) {
			PlayerPrefs.SetInt("carsPower_" + i, motorUpgrades[i]);
		}

		for (int i = 0; i < armorUpgrades.Length; i++) {
			PlayerPrefs.SetInt("carsArmor_" + i, armorUpgrades[i]);
		}

		PlayerPrefs.SetInt ("RocketCount", rocketCount);
	}
	
	void Load() {
		for (int i = 0; i < carsIsByed.Length; i++) {
			carsIsByed[i] = PlayerPrefs.GetInt("carsBayed_" + i) == 1;
		}
		// Car 0 is always owned regardless of saved data.
		carsIsByed [0] = true;

		for (int i = 0; i < motorUpgrades.Length; i++) {
			motorUpgrades [i] = PlayerPrefs.GetInt ("carsPower_" + i);
		}
		
		for (int i = 0; i < armorUpgrades.Length; i++) {
			armorUpgrades [i] = PlayerPrefs.GetInt ("carsArmor_" + i);
		}

		rocketCount = PlayerPrefs.GetInt ("RocketCount");
	}

	// Update is called once per frame
	void Update () {
	}
}
