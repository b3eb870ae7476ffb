using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Switches a character between its animated pose and a ragdoll. DZHumanController adds it in Awake,
/// when the character's parts are all in place.
/// </summary>
public class RagdollHelper : MonoBehaviour {
	Animator animator;
	List<Rigidbody> parts = new List<Rigidbody> ();
	List<Vector3> partPositions = new List<Vector3> ();
	List<Quaternion> partRotations = new List<Quaternion> ();

	bool isRagdolled;
	float ragdoledTime;

	/// <summary>
	/// Time.time of the last switch.
	/// </summary>
	public float RagdoledTime {
		get {
			return ragdoledTime;
		}
	}

	void Awake () {
		animator = GetComponent<Animator> ();
		// The rigidbodies below the root are the ragdoll; their pose now is the one to get up in.
		foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody> ()) {
			if (rb.transform != transform) {
				parts.Add (rb);
				partPositions.Add (rb.transform.localPosition);
				partRotations.Add (rb.transform.localRotation);
			}
		}
	}

	/// <summary>
	/// True hands the parts to physics and stops the Animator; false puts the root where the body lies
	/// and the parts back in their pose, kinematic again, with the Animator on.
	/// </summary>
	public bool ragdolled {
		get {
			return isRagdolled;
		}
		set {
			if (value == isRagdolled) {
				return;
			}
			isRagdolled = value;
			ragdoledTime = Time.time;
			if (!value && parts.Count > 0) {
				Vector3 body = parts [0].transform.position;
				transform.position = new Vector3 (body.x, transform.position.y, body.z);
			}
			for (int i = 0; i < parts.Count; i++) {
				parts [i].isKinematic = !value;
				if (!value) {
					parts [i].velocity = Vector3.zero;
					parts [i].transform.localPosition = partPositions [i];
					parts [i].transform.localRotation = partRotations [i];
				}
			}
			animator.enabled = !value;
		}
	}
}
