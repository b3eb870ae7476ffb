using UnityEngine;

/// <summary>
/// The stair-dismount toy: the score that ragdoll hits add up, and the label they pop.
/// </summary>
public class StairDismount : MonoBehaviour {
	public int score;
	public GameObject scoreTextTemplate;
}
