/*
 * A car seat that captures a nearby standing character and pins it to the seat. It sets the car's
 * speed cap from race place and throws the driver out as a ragdoll once hits exceed destrForce.
 * When empty it scans every half second. While the driver is in first place and not on lapsCount,
 * it uses minSpeed instead of maxSpeed. DestroyCar breaks off every non-wheel part, ejects any
 * driver, and removes the root after ten seconds.
 */
using UnityEngine;

using UnityStandardAssets.Vehicles.Car;

public class SitPlaceCar : MonoBehaviour {
	float destrForce = 100;
	float detectCharTime;
	Collider cldr;
	RacingLevelInit rcingInst;
	LastOtmetka characterLo;
	DZHumanController character;
	CarController carContr;

	public DZHumanController Character{
		get{
			return character;
		}
		set{
			character = value;
			if(character!=null){
				characterLo = Character.GetComponent<LastOtmetka>();
			}
		}
	}
	void Awake(){
		cldr = GetComponent<Collider>();
		carContr = GetComponentInParent<CarController>();
		rcingInst = GameObject.FindObjectOfType<RacingLevelInit>();
	}

	void Update (){	
		if(Character){
			Character.transform.position = transform.position;
			Character.transform.rotation = transform.rotation;
			if(characterLo.Cur_place == 1 && characterLo.Cur_lap != RacingLevelInit.lapsCount){
				carContr.MaxSpeed = rcingInst.minSpeed;
			} else {
				carContr.MaxSpeed = rcingInst.maxSpeed;
			}
		} else if(Time.time>detectCharTime){
			// Half extents of 4 give an 8-unit cube around the seat. Candidates must not be
			// ragdolled, not already seated, and at least 2 seconds past RagdoledTime.
			foreach(Collider c in Physics.OverlapBox(transform.position,Vector3.one*4)){
				if(c.GetComponent<DZHumanController>() && !c.GetComponent<DZHumanController>().GetRagdol() && c.GetComponent<DZHumanController>().carSitting==null && Time.time>c.GetComponent<RagdollHelper>().RagdoledTime+2){
					c.GetComponent<DZHumanController>().carSitting=this;
					c.GetComponent<DZHumanController>().GetInTheCar();
					return;
				}
			}
			detectCharTime = Time.time+0.5f;
		}
	}
	public void Damage(float vol){
		if(Character==null){
			return;
		}
		destrForce -= vol;
		if(destrForce<0){
			// The seat collider stops touching the ejected character's colliders.
			foreach(Collider c in Character.GetComponentsInChildren<Collider>()){
				Physics.IgnoreCollision(cldr,c);
			}
			DZHumanController hc = Character;
			Character.GetOutCar();
			hc.SetRagdol(true);
			Character = null;
			destrForce = 100;
			// All controls are zeroed once the driver is out.
			GetComponentInParent<CarController>().Move(0,0,0,0);
		}
	}
	public void DestroyCar(){
		if(transform.childCount>0){
			// The first child is shown and moved up to the seat's parent before this component is
			// removed.
			transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(0).SetParent(transform.parent);
		}
		foreach(DestrSysDetachebleComp dc in transform.root.GetComponentsInChildren<DestrSysDetachebleComp>()){		
			if(dc.GetComponent<WheelCollider>()==null){
				// This amount is larger than any part budget, so every non-wheel part detaches at
				// once.
				dc.Damage(1e14f);
			}
		}
		
		// Pushes destrForce below zero, which ejects the driver if the seat is occupied.
		Damage(destrForce+1);
		Destroy(transform.root.gameObject,10f);
		Destroy(this);
	}
	void Regenerate(){
		destrForce = 100;
	}
}
