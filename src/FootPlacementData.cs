using UnityEngine;

/// <summary>
/// On each foot: onGraund is 0 with no ground within reach below, 1 while the foot stands on it and 2
/// while the foot is sunk below its surface. Set every physics step by a ray down through the foot.
/// </summary>
public class FootPlacementData : MonoBehaviour {
	public float reach = 0.1f;
	public int onGraund;

	float rayStart = 1f;
	float sunkLimit = 0.01f;

	void FixedUpdate () {
		RaycastHit hit;
		if (Physics.Raycast (transform.position + Vector3.up * rayStart, Vector3.down, out hit, rayStart + reach)) {
			onGraund = hit.point.y - transform.position.y > sunkLimit ? 2 : 1;
		} else {
			onGraund = 0;
		}
	}

	public float GetCurrentFootWeight() {
		return onGraund == 0 ? 0 : 1;
	}
}
