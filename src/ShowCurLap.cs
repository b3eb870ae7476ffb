/*
 * Shows the player's lap as the original label text followed by current/total.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurLap : MonoBehaviour {
	LastOtmetka player;
	Text txt;

	string pref;

	int count;

	// Use this for initialization
	void Start () {

		// The player is the LastOtmetka whose DZUserHumanControll is enabled; every LastOtmetka
		// here must have that component.
		LastOtmetka[] carControllers = FindObjectsOfType <LastOtmetka> ();
		foreach (LastOtmetka chr in carControllers) {
			if (chr.GetComponent<DZUserHumanControll> ().enabled == true) {				
				player = chr;
			}
		}

		txt = GetComponent<Text>();
		pref = txt.text;
		count = RacingLevelInit.lapsCount;
	}
	
	// Update is called once per frame
	void Update () {
		if (player) {
			// With 3 laps, a lap of 0 shows 1/3 and a lap of 4 shows 3/3.
			txt.text = pref + Mathf.Clamp (player.Cur_lap, 1, count) + "/" + count;
		} else {
			// If no player was found at start, the search repeats every frame until one appears.
			LastOtmetka[] ctrl = FindObjectsOfType <LastOtmetka> ();
			foreach (LastOtmetka ct in ctrl) {
				if (ct.GetComponent<DZUserHumanControll> ().enabled == true) {
					player = ct;	
				}
			}
		}
	}
}
