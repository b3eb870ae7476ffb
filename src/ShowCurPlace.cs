/*
 * Shows the player's race position after the original label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurPlace : MonoBehaviour {
	LastOtmetka player;
	Text txt;

	string pref;

	int count;

	// Use this for initialization
	void Start () {

		txt = GetComponent<Text>();
		pref = txt.text;
		// The field counts the AI cars plus the player, so 5 AI cars give places 1 to 6.
		count = RacingLevelInit.aiCarsCount + 1;
	}
	
	// Update is called once per frame
	void Update () {
		if (player) {
			txt.text = pref + Mathf.Clamp (player.Cur_place, 1, count);
		} else {
			LastOtmetka[] ctrl = FindObjectsOfType <LastOtmetka> ();
			foreach (LastOtmetka ct in ctrl) {
				// Objects without DZUserHumanControll are skipped; the player is the one with it
				// enabled.
				if (ct.GetComponent<DZUserHumanControll>() && ct.GetComponent<DZUserHumanControll> ().enabled == true) {
					player = ct;	
				}
			}
		}
	}
}
