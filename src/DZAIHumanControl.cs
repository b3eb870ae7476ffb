/*
 * Drives a DZHumanController with a simple AI loop that writes its MoveForward, MoveTurn and
 * MoveUp inputs instead of a player. Every workTimeInterval, Work picks a destination and steers
 * toward it, and when close it kicks or grabs. The destination normally comes from
 * LastOtmetka.CurOtmetkaTarget. When the character is not seated, a free SitPlaceCar nearby
 * replaces it. After the character stalls, a detour point pointToObhod replaces both. Stall
 * detection compares positions between successive Work calls, so lastPos, zatorTime and
 * pointToObhod carry state from one call to the next.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class DZAIHumanControl : MonoBehaviour
{
	private DZHumanController dzhc;

	public Transform targetToMove;
	public Transform targetToAttacke;

	private SitPlaceCar emptyCar;

	private LastOtmetka lastOtmInst;


	/// <summary>
	/// Vector3.zero works as "no point" for both fields, so a destination exactly at the world
	/// origin counts as none.
	/// </summary>
	Vector3 pointToMove = Vector3.zero;
	Vector3 pointToObhod = Vector3.zero;

	float workTimeStamp;
	float workTimeInterval = 0.1f;

	/// <summary>
	/// The car search reruns at most once per detectCarTimeInterval, and only while no car is
	/// remembered and the character is not seated.
	/// </summary>
	float detectCarTimeStamp;
	float detectCarTimeInterval =  3f;
	
	public Transform TargetToMove
	{
		get
		{
			return targetToMove;
		}
		set
		{
			targetToMove = value;
		}
	}

	void Start()
	{		
		// Both components must be on the same GameObject, because Work uses them without null
		// checks.
		dzhc = GetComponent<DZHumanController> ();
		lastOtmInst = GetComponent<LastOtmetka> ();
	}

	void Update()
	{
		if (Time.time > workTimeStamp) {
			Work ();
		}
	}


	void Work()
	{
		// The target is reset on every call, so the car override below holds only while emptyCar
		// stays valid.
		targetToMove = lastOtmInst.CurOtmetkaTarget;

		if (dzhc.carSitting == null && Time.time > detectCarTimeStamp && emptyCar == null) {
			SitPlaceCar fCar = null;
			// Keeps the nearest seat with no Character within 50 units; with free seats at 20 and
			// 40 units, the one at 20 wins.
			foreach (SitPlaceCar spc in FindObjectsOfType<SitPlaceCar> ()) {
				if (spc.Character == null) {
					if (Vector3.Distance (spc.transform.position, transform.position) < 50f) {
						if (fCar == null) {
							fCar = spc;
						} else {
							if (Vector3.Distance (spc.transform.position, transform.position) < Vector3.Distance (fCar.transform.position, transform.position)) {
								fCar = spc;
							}
						}
					}
				}
			}
			emptyCar = fCar;
			detectCarTimeStamp = Time.time + detectCarTimeInterval;
		}

		if (emptyCar != null) {
			// The remembered car is forgotten once this character is seated or another character
			// has taken the seat.
			if (dzhc.carSitting != null) {
				emptyCar = null;
			} else {
				if (emptyCar.Character != null) {
					emptyCar = null;
				} else {
					targetToMove = emptyCar.transform;
				}
			}
		}

		workTimeStamp = Time.time + workTimeInterval;

		dzhc.MoveUp = 0;

		// An active detour point outranks the target, and targetToAttacke is cleared only when a
		// target is actually followed.
		if (pointToObhod != Vector3.zero) {
			pointToMove = pointToObhod;
		} else {
			if (targetToMove) {
				targetToAttacke = null;
				pointToMove = targetToMove.position;
			} else {
				pointToMove = Vector3.zero;
			}
		}

		if (pointToMove == Vector3.zero) {
			dzhc.MoveForward = 0;
			dzhc.MoveTurn = 0;
			return;
		}


			

		// The point is taken into local space with height dropped; a point 3 right and 4 ahead
		// gives headingDir (0.6, 0, 0.8), so MoveTurn is 0.6.
		Vector3 heading = transform.InverseTransformPoint (pointToMove);
		heading.y = 0;
		Vector3 headingDir = heading.normalized;

		dzhc.MoveTurn = headingDir.x;
		// When the point is not well ahead (z at most 0.3, which includes points behind), the turn
		// is full rate toward its side.
		if(headingDir.z <= 0.3f) 
		{
			dzhc.MoveTurn = headingDir.x < 0 ? -1 : 1;
		}
		if(headingDir.z == 1) 
		{
			dzhc.MoveTurn = 1;
		}
		// Here && binds tighter than ||: with z = 0.5 at distance 3 neither part holds, so the
		// character only turns in place.
		if(headingDir.z > 0.3f && heading.magnitude > 5f || headingDir.z > 0.8f)
		{
			// A kick fires only within 1.1 units with no detour active and an attack target set.
			if(heading.magnitude < 1.1f && pointToObhod == Vector3.zero)
			{
				if(targetToAttacke != null)
					dzhc.MakeKick();
				else
					dzhc.StopKick();

			}else{
				dzhc.StopKick();
			}

			
			
			// Between 0.7 and 5 units the speed is half; beyond 5 it is full.
			if(heading.magnitude > 0.7f)
			{
				dzhc.MoveForward = 0.5f;
				if(heading.magnitude > 5f)
				{
					dzhc.MoveForward = 1f;
				}

				// Blocked for longer than zatorTimeLimit, the AI picks a detour point.
				if(zatorTime > zatorTimeLimit)
				{
					zatorTime = 0;
					RaycastHit hit;
					// Tries a random side 5 units out at height 0.7. If that side and 2 units
					// ahead of it are both clear, the detour goes there; otherwise it goes
					// backward with a random lateral offset.
					Vector3 sideObhod = (Random.Range(0,2) == 0 ? transform.right: -transform.right);
					float len = 5;

					if(!Physics.Raycast(transform.position + Vector3.up * 0.7f, sideObhod, out hit, len))
					{
						if(!Physics.Raycast(transform.position + Vector3.up * 0.7f + sideObhod * len, transform.forward, out hit, 2f))
						{
							pointToObhod = transform.position + sideObhod * len;
						}
						else
						{
							pointToObhod = transform.position  - (transform.forward + transform.right * Random.Range(-1f, 1f)) * len;
						}
					}else{
						pointToObhod = transform.position - (transform.forward + transform.right * Random.Range(-1f, 1f)) * len;
					}
				}

			}
			else{
				// Within 0.7 units the character stops and drops the detour; Grab toggles, so it
				// drops an object it already holds.
				dzhc.MoveForward = 0;
				pointToObhod = Vector3.zero;

				dzhc.Grab();
				
			}
		}else{
			dzhc.MoveForward = 0;
		}

		// Horizontal displacement since the previous Work call; the stall timer grows by 0.1 per
		// stalled call, so roughly a second of consecutive stalls triggers a detour.
		Vector3 phisicTargVel = transform.position - lastPos;
		phisicTargVel.y = 0;
		lastPos = transform.position;
		// Asked to move forward yet barely moved since the last Work: the way is blocked.
		zatorTime = dzhc.MoveForward > 0 && phisicTargVel.magnitude < zatorMinMove ? zatorTime + workTimeInterval : 0;
	}
	Vector3 lastPos = Vector3.zero;
	float zatorTime;
	float zatorTimeLimit = 1f;
	float zatorMinMove = 0.02f;

}
