/*
 * Text that rises one unit per second and fades its alpha linearly to zero over fadeTime, then is
 * destroyed.
 */
using UnityEngine;

public class ScoreTextScript : MonoBehaviour {
	float startTime;
	public float fadeTime = 1;
	
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (0, Time.deltaTime * 1, 0);
		
		float alpha = (1 - (Time.time - startTime) / fadeTime);
		
		GetComponent<TextMesh>().color = new Color(1, 1, 1, alpha);
		
		if (alpha <= 0) {
			Destroy (gameObject);
		}
	}
}
