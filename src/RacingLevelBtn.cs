/*
 * Menu button for one racing level. It stays grey and inactive until saved progress reaches its
 * index. When clicked, it writes the race settings into RacingLevelInit's static fields before
 * loading the race scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RacingLevelBtn : MonoBehaviour {

	public int btnIndex;	// номер боевого уровня

	public static int progress = 0; // прогресс префа
	public static int targetProgress; // необходимо достичь

	public int indexScene = 1;
	public int lapsCount = 3;
	public int aiCount = 5;

	public int bonuceMoney = 1000;

	// Use this for initialization
	void Start () {
		// A missing key reads as 0, so only index 0 starts unlocked.
		progress = PlayerPrefs.GetInt ("gameProgress");
		if (progress < btnIndex) {
			GetComponent<Button> ().enabled = false;
			GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
		}
		else {
			GetComponent<Button> ().onClick.AddListener (DoIt);
			// Animates only the newest unlocked level; with progress 3, button 3 animates and
			// buttons 0 to 2 are plain.
			if (progress == btnIndex) {				
				GetComponent<Animator>().enabled = true;
			}
		}
	}

	void DoIt() {

		RacingLevelInit.aiCarsCount = aiCount;
		RacingLevelInit.lapsCount = lapsCount;
		RacingLevelInit.bonuceForVictory = bonuceMoney;
		// Winning this level is meant to unlock the next index.
		targetProgress = btnIndex + 1;
		MainMenu.Instance.LoadLevel (indexScene);
	}
}
