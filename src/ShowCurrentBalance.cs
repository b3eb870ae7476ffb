using UnityEngine;
using UnityEngine.UI;

public class ShowCurrentBalance : MonoBehaviour {

	Text txt;

	// Use this for initialization
	void Start () {
		txt = GetComponent<Text> ();
		
	}
	
	// Update is called once per frame
	void Update () {
		// Rewritten every frame, so gold changes show without any notification.
		txt.text = string.Empty + AchievementsManager.CurrentGold;
	}
}
