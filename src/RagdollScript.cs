using UnityEngine;


public class RagdollScript : MonoBehaviour {
	
	void SetKinematic(bool newValue){
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
				
		foreach (Rigidbody rb in bodies)
		{
			rb.isKinematic = newValue;
		}
	}
	
	
	// Use this for initialization
	void Start () {
		
		// Kinematic bodies let the Animator drive the pose until Space hands control to physics.
		SetKinematic(true);
	}
	
	// Update is called once per frame
	void Update () {
		

		if (Input.GetKeyDown(KeyCode.Space))
		{
			
			SetKinematic(false);
			
			GetComponent<Animator>().enabled = false;
		}	
	}	
}
