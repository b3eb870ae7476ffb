using UnityEngine;
using UnityEngine.UI;

public class ShowCurCarLife : MonoBehaviour {

	private DestrSysRoot carNow = null;

	private Image img;

	private DZHumanController player = null;

	// Use this for initialization
	void Start () {
		img = GetComponent<Image> ();
	}

	/// <summary>
	/// If several drivers have user control enabled, the last one found wins.
	/// </summary>
	private void SearchPlayer() {
		DZHumanController[] controllers = FindObjectsOfType <DZHumanController> ();
		foreach (DZHumanController chr in controllers) {
			if (chr.GetComponent<DZUserHumanControll> ().enabled == true) {
				player = chr;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Searches every frame until a player-controlled driver exists.
		if (player) {
			if (player.carSitting != null) {
				if (carNow == null) {
					carNow = player.carSitting.GetComponentInParent<DestrSysRoot> ();
				}
				else {
					img.fillAmount = carNow.life / carNow.LifeMax;
				}
			} else {
				// The bar is empty while the player is out of any car; the next car is looked up anew.
				img.fillAmount = 0f;
				carNow = null;
			}
		} else {
			SearchPlayer ();	
		}
	}
}
