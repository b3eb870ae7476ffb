/*
 * Reads player input each frame and writes it into the DZHumanController on the same object. The
 * axes drive movement, R toggles ragdoll, E grabs and Tab toggles FightingMode.
 */
using UnityEngine;



public class DZUserHumanControll : MonoBehaviour {
	private DZHumanController dzhc;

	// Use this for initialization
	void Start () {
		dzhc = GetComponent<DZHumanController> ();
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.R)){
			dzhc.SetRagdol(!dzhc.GetRagdol());
		}
		dzhc.MoveForward = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");
		dzhc.MoveTurn = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
		// Only the button edges change MoveUp, so it stays at 1 from press until release.
		if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Jump")){
			dzhc.MoveUp = 1f;
		}
		if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("Jump")){
			dzhc.MoveUp = 0f;
		}
		if(Input.GetKeyDown(KeyCode.E)){
			dzhc.Grab();
		}
		if(Input.GetKeyDown(KeyCode.Tab)){
			dzhc.FightingMode = !dzhc.FightingMode;
		}
	}
}
