using UnityEngine;
using UnityEngine.UI;

public class ShowCurSpeed : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (CameraFollowCar.Inst && CameraFollowCar.Inst.target) {
			// Converts m/s to km/h and truncates. For example, 25 m/s shows "90 km/h".
			GetComponent<Text> ().text = string.Empty + (int)(CameraFollowCar.Inst.target.velocity.magnitude * 3.6f) + " km/h";
		}
	}
}
