/*
 * A camera that trails a rigidbody from behind and above, easing toward the target's position and
 * velocity on each physics step. FixedUpdate picks the target from the tracked character: the root
 * rigidbody of the car it sits in, a ragdoll body, or its own rigidbody. With no character it
 * looks for one whose DZUserHumanControll is enabled, and moves nothing on that step. SetTarget
 * sets the distance and swaps car audio from the old target to the new one. Inst holds the most
 * recently awoken instance.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class CameraFollowCar : MonoBehaviour {

	Vector3 look_pos = Vector3.zero;
	Vector3 look_vel = Vector3.zero;
	public float dist = 8.0f;
	/// <summary>
	/// The fraction of the gap closed per second. At 2 and a 0.02 s step, each step covers 4% of
	/// the remaining gap. The value also divides look_vel when placing the camera.
	/// </summary>
	public float camera_speed_kof = 2; 
	Vector3 v_norm;

	public Rigidbody target;
	public DZHumanController character;


	public static CameraFollowCar Inst;

	public bool fixet_to_target;
	/// <summary>
	/// Runs only on the iPhone player: it saves a screenshot under persistentDataPath and
	/// reschedules itself every 5 seconds. On other platforms it does nothing.
	/// </summary>
	void screenShoote()
	{
		if (Application.platform==RuntimePlatform.IPhonePlayer)
		{
			Application.CaptureScreenshot(Application.persistentDataPath+"/screen"+Random.Range(0,11111).ToString()+".png");
			Invoke("screenShoote",5f);
		}
	}	 
	Vector3 def_p;
	void Awake(){
		Inst = this;
	}
	void Start () {
		v_norm = Vector3.forward;
		if(target){
			v_norm = target.transform.forward;
			look_pos = target.transform.position;
		}
	}
	public void SetTarget(Rigidbody t){
		// FixedUpdate calls this on every step. Returning early for the same instance keeps
		// look_pos from snapping back to the target, so the smoothing is not lost.
		if(target!=null && t.GetInstanceID()==target.GetInstanceID()){
			return;
		}
		if(t.transform.root.GetComponent<DZHumanController>()){
			fixet_to_target = true;
			dist = 6f;
		} else {
			fixet_to_target = false;
			dist = 6f;
			// For example, mass 1200 gives distance 10, and mass 400 stays at 6.
			if(t.mass>500){
				dist = 10f;
			}
		}
		if(t.transform.root.GetComponent<CarAudio>()){
			t.transform.root.GetComponent<CarAudio>().enabled = true;
			if(t.transform.root.GetComponent<AudioSource>()){
				t.transform.root.GetComponent<AudioSource>().enabled = true;
			}
		}

		if(target && target.transform.root.GetComponent<CarAudio>()){
			target.transform.root.GetComponent<CarAudio>().enabled = false;
			if(target.transform.root.GetComponent<AudioSource>()){
				target.transform.root.GetComponent<AudioSource>().enabled = false;
			}
		}
		target = t;
		v_norm = target.transform.forward;
		look_pos = target.transform.position;
	} 
	void  FixedUpdate (){

		if(character!=null){
			if(character.carSitting){
				SetTarget(character.carSitting.transform.root.GetComponent<Rigidbody>());
			} else if(character.GetRagdol()){
				SetTarget(character.GetComponentsInChildren<Rigidbody>()[1]);
			} else {		
				SetTarget(character.GetComponent<Rigidbody>());
			}
		} else {			
			foreach (DZHumanController ch in GameObject.FindObjectsOfType<DZHumanController>()) {
				if(ch.GetComponent<DZUserHumanControll>() && ch.GetComponent<DZUserHumanControll>().enabled){
					character = ch;
					// Returning here skips camera movement on the step where a character is first
					// found.
					return;
				}
			}
		}

		if( target==null){
			return;
		}


		look_vel += (target.velocity - look_vel) * camera_speed_kof * Time.deltaTime;
		look_pos += (target.transform.position - look_pos) * camera_speed_kof * Time.deltaTime;

		if(look_vel.magnitude> 0.1f && (look_vel.x!=0 || look_vel.z!=0)){
			v_norm = (new Vector3(look_vel.normalized.x,0f,look_vel.normalized.z)).normalized;
		} else {
			// Below 0.1 speed the heading slowly orbits at 5 degrees per second about the vertical
			// axis.
			v_norm = Quaternion.Euler(0,5*Time.deltaTime,0)*v_norm;
		}		 
		
		// For example, with dist 6, kof 2, look_vel (0,0,10) and v_norm (0,0,1), this adds (0,0,5)
		// minus (0,0,6) plus (0,2.4,0). The camera sits 1 unit behind and 2.4 units above the
		// smoothed point.
		transform.position = (look_pos + look_vel/camera_speed_kof - v_norm*dist)+Vector3.up*dist/2.5f;
		transform.LookAt(look_pos+look_vel);
		// Human targets aim at the true position and override the lead point set just above.
		if(fixet_to_target){
			transform.LookAt(target.transform.position);
		}
	}
}
