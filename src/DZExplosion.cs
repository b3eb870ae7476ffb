/*
 * Runs once when the explosion object spawns. It deals 300000 manual damage to each live
 * DestrSysRoot whose rigidbody has a collider within 5 units. It adds achievement progress for
 * each target left dead or gone afterwards, then removes itself one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class DZExplosion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Collider[] colliders = Physics.OverlapSphere (transform.position, 5);
		// Holds the roots already hit, so a body with several colliders in the sphere is damaged
		// only once.
		List<DestrSysRoot> dsList = new List<DestrSysRoot> ();
		foreach(Collider col in colliders)
		{        
			if (col.attachedRigidbody) {

				if (col.attachedRigidbody.GetComponent<DestrSysRoot>() && col.attachedRigidbody.GetComponent<DestrSysRoot>().life > 0 && !dsList.Contains(col.attachedRigidbody.GetComponent<DestrSysRoot>())) {
					dsList.Add (col.attachedRigidbody.GetComponent<DestrSysRoot> ());
					col.attachedRigidbody.GetComponent<DestrSysRoot> ().SetDamageManual (300000);

					// Checked after the damage, so progress counts only targets that this blast
					// finished off.
					if (col == null || col.attachedRigidbody == null || col.attachedRigidbody.GetComponent<DestrSysRoot> () == null || col.attachedRigidbody.GetComponent<DestrSysRoot> ().life <= 0) {
						AchievementsManager.AddProgress ("id3", 1);
					}
				}
			}
		}
		Destroy (gameObject, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
