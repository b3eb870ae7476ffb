/*
 * Every 0.1 seconds, moves this marker onto the player's current checkpoint target. It tints the
 * marker red at the start line and pale blue elsewhere.
 */
using UnityEngine;

public class TargetToMove : MonoBehaviour {

	LastOtmetka loPlayer;

	Transform curOtm;

	// Use this for initialization
	void Start () {
		InvokeRepeating ("Work", 0, 0.1f);
	}

	void Work() {
		if (loPlayer) {
			// The marker and tint change only when the target differs from the last one.
			if (curOtm == null || curOtm.GetInstanceID() != loPlayer.CurOtmetkaTarget.GetInstanceID()) {
				curOtm = loPlayer.CurOtmetkaTarget;
				transform.position = curOtm.position;
				transform.rotation = curOtm.rotation;

				// Both tints use an alpha of 0.2.
				if (curOtm.name == "Start") {
					GetComponentInChildren<Renderer> ().material.SetColor ("_TintColor", new Color (1f, 0, 0, 0.2f));
				} else {
					GetComponentInChildren<Renderer> ().material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 1, 0.2f));
				}
			}
		} else {
			// Until a user-controlled LastOtmetka is found, each tick searches for it instead of
			// moving.
			LastOtmetka[] ctrl = FindObjectsOfType <LastOtmetka> ();
			foreach (LastOtmetka ct in ctrl) {
				if (ct.GetComponent<DZUserHumanControll>() && ct.GetComponent<DZUserHumanControll> ().enabled == true) {
					loPlayer = ct;	
				}
			}
		}
	}

}
