/*
 * Scores hits between a ragdoll part and objects outside its own hierarchy. A relative speed above
 * 4 adds to mainScript.score and spawns a copy of the score text one unit above the part.
 */
using UnityEngine;

public class RagdollPartScript : MonoBehaviour {
	public StairDismount mainScript;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter (Collision collision) {
		if (transform.root != collision.transform.root) {
			if (collision.relativeVelocity.magnitude > 4) {
				// For example, a speed of 6.4 rounds to 6 and gives 600.
				int scoreValue = 100 * Mathf.RoundToInt (collision.relativeVelocity.magnitude);
				print(gameObject.name + " collided with " + collision.gameObject.name + ", giving score " + scoreValue);
				mainScript.score += scoreValue;
				
				GameObject scoreText = Instantiate (mainScript.scoreTextTemplate);
				scoreText.GetComponent<TextMesh>().text = scoreValue.ToString ();

				scoreText.transform.position = transform.position;
				scoreText.transform.Translate (0, 1, 0);
			}
		}
	}
}
