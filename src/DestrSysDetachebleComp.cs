/*
 * Gives a vehicle part a damage budget and detaches it as a free rigidbody once the budget is used
 * up. Hits that leave budget only tilt the part's visible mesh. Awake makes sure the mesh sits on
 * a child transform, so it can be rotated without turning this object. The budget is scaled by
 * root mass, StrangthKof, wheel status and the parent DestrSysRoot armored value.
 */
using UnityEngine;

public class DestrSysDetachebleComp : MonoBehaviour {
	const float rotDeformCof = 5;
	Transform child;
	Rigidbody rootRgb;

	public float StrangthKof = 1; 
	float detachVol = 20;

	void Awake(){
		if(GetComponent<MeshFilter>() && GetComponent<MeshRenderer>()){
			rootRgb = transform.root.GetComponent<Rigidbody>();
			// Copies the mesh onto a new child and removes the originals, so deformation touches
			// only the visual copy.
			child = new GameObject("child").transform;
			child.SetParent(transform);
			child.gameObject.AddComponent<MeshFilter>();
			child.gameObject.AddComponent<MeshRenderer>();
			child.GetComponent<MeshFilter>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
			child.GetComponent<MeshRenderer>().sharedMaterials = GetComponent<MeshRenderer>().sharedMaterials;
			child.localPosition = Vector3.zero;
			child.localRotation = new Quaternion();
			child.localScale = Vector3.one;
			Destroy(GetComponent<MeshFilter>());
			Destroy(GetComponent<MeshRenderer>());
		} else if(GetComponentInChildren<MeshFilter>() && GetComponentInChildren<MeshRenderer>()){
			rootRgb = transform.root.GetComponent<Rigidbody>();
			child = GetComponentInChildren<MeshRenderer>().transform;
		} else {
			Destroy(this);
		}
		// For example, mass 1000 and StrangthKof 1 give 20000. A wheel multiplies that to 400000,
		// and armored 2 raises it to 800000.
		detachVol *= transform.root.GetComponent<Rigidbody>().mass*StrangthKof;
		if(GetComponent<WheelCollider>()){
			detachVol *= 20;
		}
		detachVol *= GetComponentInParent<DestrSysRoot>().armored;
	}
		
	public void Damage(float vol){		
		detachVol -= vol;
		
		if(detachVol>0){
			// Each hit replaces the previous tilt with random angles within plus or minus 5
			// degrees per axis, rather than adding to it.
			child.localEulerAngles = new Vector3(Random.Range(-rotDeformCof,rotDeformCof),Random.Range(-rotDeformCof,rotDeformCof),Random.Range(-rotDeformCof,rotDeformCof));
		} else {
			if(GetComponent<WheelCollider>()){
				// The count still includes this wheel. A car that started with four wheels is
				// destroyed when its second wheel comes off, because the count is then 3.
				if (transform.root.GetComponentsInChildren<WheelCollider>().Length<4 &&  transform.root.GetComponentInChildren<SitPlaceCar>()) {
					transform.root.GetComponentInChildren<SitPlaceCar>().DestroyCar();
				}
				Destroy(GetComponent<WheelCollider>());
			}
			if(!GetComponent<Rigidbody>()){
				gameObject.AddComponent<Rigidbody>();
			}
			transform.SetParent(null);
			// The detached part keeps the car's motion and is removed after 10 seconds.
			GetComponent<Rigidbody>().velocity = rootRgb.velocity;
			GetComponent<Rigidbody>().angularVelocity = rootRgb.angularVelocity;
			Destroy(gameObject,10f);
			Destroy(GetComponent<DestrSysDetachebleComp>());
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
