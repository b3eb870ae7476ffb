/*
 * Tracks a vehicle's life, set in Awake to its mass times 1000, and spends it on collision impacts
 * and manual damage. When life reaches zero it calls DestroyCar on a SitPlaceCar under the root.
 * Each contact point is routed by the collider it hit. Detachable parts take armored-scaled damage
 * themselves, seat colliders pass unscaled damage to SitPlaceCar, and other colliders only reduce
 * life. Sparks appear only for hits in front of the main camera.
 */
using UnityEngine;

public class DestrSysRoot : MonoBehaviour {
	Rigidbody m_rgb;
	public	float armored = 1;
	public float life = 100000;
	float lifeMax = 100000;
	public Transform sparks;
	Transform sparksInst;
	/// <summary>
	/// Shared by all instances to cap live sparks at three. DestroySparks and OnDestroy give slots
	/// back.
	/// </summary>
	static int sparksCount = 0;
	public float LifeMax{
		get{
			return lifeMax;
		}
	}
	void Awake(){
		 m_rgb = GetComponent<Rigidbody>();
		life = m_rgb.mass*1000;
		lifeMax = life;
	}

	void DestroySparks(){
		sparksCount--;
		Destroy(sparksInst.gameObject);
		sparksInst = null;
	}
	void OnDestroy(){
		// A car removed before its sparks timer runs still gives its sparks' place back.
		if((object)sparksInst != null){
			sparksCount--;
		}
	}
	public void SetDamageManual(float vol){
		life -= vol/armored;
		if(life<=0 && transform.root.GetComponentInChildren<SitPlaceCar>()){
			transform.root.GetComponentInChildren<SitPlaceCar>().DestroyCar();
		}
	}
	void OnCollisionEnter(Collision c){
	
		foreach(ContactPoint cp in c.contacts){			
			if(cp.thisCollider.GetComponent<DestrSysDetachebleComp>()){
				// Impact is relative speed times a mass: the other body's mass if it has a
				// rigidbody, otherwise this car's own. For example, 10 m/s into a static wall with
				// mass 1000 and armored 1 removes 10000, which is 1% of the starting life.
				Vector3 forse = m_rgb.velocity;
				float m = m_rgb.mass;
				if(cp.otherCollider.attachedRigidbody!=null){
					forse -= cp.otherCollider.attachedRigidbody.velocity;
					m = cp.otherCollider.attachedRigidbody.mass;
				}
				life -= forse.magnitude*m/armored;
				if(life<=0 && transform.root.GetComponentInChildren<SitPlaceCar>()){
					transform.root.GetComponentInChildren<SitPlaceCar>().DestroyCar();
				}
				cp.thisCollider.GetComponent<DestrSysDetachebleComp>().Damage((forse.magnitude*m/armored));
				// A camera-space z between 0 and 50 means the contact lies in front of the camera
				// and within 50 units.
				Vector3 loc = Camera.main.transform.InverseTransformPoint(cp.point);
				if(sparksInst==null && sparksCount<3 && loc.z>0  && loc.z<50){
					sparksInst = Instantiate(sparks,cp.point,new Quaternion());
					sparksCount++;
					// Frees this instance's spark slot after one second.
					Invoke("DestroySparks",1);
				}
			} else if(cp.thisCollider.GetComponent<SitPlaceCar>()){
				Vector3 forse = m_rgb.velocity;
				float m = m_rgb.mass;
				if(cp.otherCollider.attachedRigidbody!=null){
					forse -= cp.otherCollider.attachedRigidbody.velocity;
					m = cp.otherCollider.attachedRigidbody.mass;
				}
				life -= forse.magnitude*m;
				if(life<=0 && transform.root.GetComponentInChildren<SitPlaceCar>()){
					transform.root.GetComponentInChildren<SitPlaceCar>().DestroyCar();
				}
				cp.thisCollider.GetComponent<SitPlaceCar>().Damage(forse.magnitude*m);
			} else {
				Vector3 forse = m_rgb.velocity;
				float m = m_rgb.mass;
				if(cp.otherCollider.attachedRigidbody!=null){
					forse -= cp.otherCollider.attachedRigidbody.velocity;
					m = cp.otherCollider.attachedRigidbody.mass;
				}
				life -= forse.magnitude*m;
				if(life<=0 && transform.root.GetComponentInChildren<SitPlaceCar>()){
					transform.root.GetComponentInChildren<SitPlaceCar>().DestroyCar();
				}
			}
		}
	}
}
