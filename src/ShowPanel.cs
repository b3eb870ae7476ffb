/*
 * Makes the button show one panel and hide another; either may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPanel : MonoBehaviour {

	public Transform hidePanel;

	public Transform showPanel;

	// Use this for initialization
	void Start () {
		GetComponent<Button> ().onClick.AddListener (DoIt);
	}
	
	void DoIt () {
		if (showPanel) {
			showPanel.gameObject.SetActive (true);
		}
		if (hidePanel) {
			hidePanel.gameObject.SetActive (false);
		}
	}
}
