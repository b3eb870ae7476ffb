/*
 * Checkpoint trigger: hides its renderer, reports entering racers to their root LastOtmetka, and
 * picks a random next checkpoint.
 */
using UnityEngine;

public class Otmetka : MonoBehaviour {
	public Otmetka[] posible_way;

	// Use this for initialization
	void Start () {
		Destroy (GetComponent<Renderer> ());
	}

	public Otmetka GetNextOtmetka () {
		return posible_way[Random.Range(0, posible_way.Length)];
	}
	void OnTriggerEnter (Collider c) {
	
		if (c.transform.root.GetComponent<LastOtmetka>()) {
			c.transform.root.GetComponent<LastOtmetka>().SetLastOtmetka(transform);
		}
	}
}
