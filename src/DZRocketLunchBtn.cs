/*
 * Runs a button that spends a stored rocket count to push the user-controlled character upward.
 * Start shows the count and registers the click; Update searches until it finds a character; DoIt
 * needs both that character and a positive count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using UnityStandardAssets.Vehicles.Ball;
using UnityEngine.EventSystems;

public class DZRocketLunchBtn : MonoBehaviour {
	
	Text txt;
	DZHumanController character;

	void Start () {
		txt = GetComponentInChildren<Text>();
		txt.text = string.Empty + GarageCars.GetRocketCount();
		GetComponent<Button> ().onClick.AddListener(DoIt);
	}

    void Update () {

		if (!character) {
			// If several characters have an enabled DZUserHumanControll, the last one found is
			// kept.
			foreach (DZHumanController character in FindObjectsOfType<DZHumanController>()) {
				if (character.GetComponent<DZUserHumanControll> () && character.GetComponent<DZUserHumanControll> ().enabled) {
					this.character = character;
				}	
			}
		}
	}

	void DoIt () {

		if (character && GarageCars.GetRocketCount () > 0) {

			character.MoveUp = 1f;	

			// MoveUp is set either way, but a rocket is deducted and the label refreshed only
			// while carSitting is true.
			if (character.carSitting) {
				GarageCars.SetRocketCount (GarageCars.GetRocketCount () - 1);
				txt.text = string.Empty + GarageCars.GetRocketCount ();
			}
		}
	}
	
	


}
