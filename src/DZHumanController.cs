/*
 * Turns MoveForward, MoveTurn and MoveUp, which a player or an AI sets, into driving, turning,
 * jumping, climbing and animator parameters on each physics step. While carSitting is set, input
 * goes to the car's CarController and nothing else runs. On foot, the CharState machine handles
 * hanging (zacep), climbing up (zacepToUp) and stepping over (pereshagivanieBefore, then
 * pereshagivanie). These states make the Rigidbody kinematic, and the return to walking restores
 * it. Kick and grab requests are stored as a pending CharInteractiveIvent; UpdateAnimatorParams
 * consumes it and fires triggers, and the animation events KickAnimEvent and GrabEventTakeEnter do
 * the actual hit or pickup. Ragdoll state lives in the RagdollHelper added in Awake.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class DZHumanController : MonoBehaviour
{

	RagdollHelper rdHelper;
	Animator m_Animator;

	Rigidbody m_Rigidbody;

	public SitPlaceCar carSitting;

	CarController carController;

	/// <summary>
	/// The ground ray starts 0.1 above the feet and is 0.2 long; a hit normal with y at least 0.3
	/// counts as standing. When airborne the normal is Vector3.down, whose y of -1 fails that test.
	/// </summary>
	float m_GroundCheckDistance = 0.2f;
	float m_GroundNormalStandingY = 0.3f;

	/// <summary>
	/// Touching ground while falling faster than 10 units per second triggers the ragdoll.
	/// </summary>
	float FallingSpeedYCrashLimit = -10f;
	
	float moveForward;
	float moveTurn;
	float moveUp;
	float turningSpeed = 90f;
	float jumpForce = 5f;
	float kickForce = 1f;

	bool fightingMode = false;

	Vector3 m_GroundNormal;

	public float MoveForward
	{
		get
		{
			return moveForward;
		}
		set
		{
			moveForward = value;
		}
	}

	public float MoveTurn
	{
		get
		{
			return moveTurn;
		}
		set
		{
			moveTurn = value;
		}
	}

	public float MoveUp
	{
		get
		{
			return moveUp;
		}
		set
		{
			moveUp = value;

			// A jump needs standing ground, no ragdoll, and more than 2 s since the last ragdoll;
			// MoveUp 1 gives an upward speed of 5.
			if(moveUp > 0)
			{				
				if(m_GroundNormal.y >= m_GroundNormalStandingY)
				if(!rdHelper.ragdolled){

					if(rdHelper.RagdoledTime < Time.time - 2f)
					{
						    // Marking the character airborne right away stops OnAnimatorMove from
						    // overwriting the jump velocity. It also blocks another jump until
						    // CheckGroundStatus finds ground again.
						    m_GroundNormal = Vector3.down;
							m_Animator.applyRootMotion = false;
							m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, jumpForce * moveUp, m_Rigidbody.velocity.z);
						
					}
				}
			}
		}
	}

	enum CharState
	{
		walking,
		zacep,
		zacepToUp,
		pereshagivanieBefore,
		pereshagivanie
	}

	enum CharInteractiveIvent
	{
		none,
		makeKick,
		grab
	}

	CharState curState = CharState.walking;

	CharInteractiveIvent curInteractiveIvent = CharInteractiveIvent.none;

	public bool FightingMode
	{
		get
		{
			return fightingMode;
		}
		set
		{
			fightingMode = value;
		}
	}

	void Awake()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		// RagdollHelper is added at runtime, and every other method relies on rdHelper existing.
		rdHelper = gameObject.AddComponent<RagdollHelper>();

		m_Animator = GetComponent<Animator>();

		// A seat assigned before Awake puts the character straight into the car.
		if (carSitting != null) {
			GetInTheCar ();
		}
	}

	public void GetInTheCar()
	{
		carController = carSitting.GetComponentInParent<CarController>();

		carSitting.Character = this;
		m_Animator.SetBool ("sitingCar", true);

		// While seated the body is kinematic with its collider off. GetOutCar turns both back.
		m_Rigidbody.isKinematic = true;
		GetComponent<Collider> ().enabled = false;

		// After one second the animator freezes in the seated pose; GetOutCar cancels this if it
		// is still pending.
		Invoke ("StopAnim", 1f);

	}

	public void GetOutCar()
	{
		// carSitting must be set here, since it is dereferenced without a check.
		carSitting.Character = null;
		carSitting = null;

		CancelInvoke ("StopAnim");
		// Replays state 0 on layers 0 to 2 so the animator, possibly stopped by StopAnim, starts
		// again.
		m_Animator.Play (0, 0);
		m_Animator.Play (0, 1);
		m_Animator.Play (0, 2);

		m_Rigidbody.isKinematic = false;
		GetComponent<Collider> ().enabled = true;
		m_Animator.SetBool ("sitingCar", false);
	}

	void StopAnim()
	{
		m_Animator.Stop ();
	}

	public void SetRagdol(bool vol)
	{
		rdHelper.ragdolled = vol;
		// Going ragdoll always releases a held object.
		if (vol) {
			Drop ();
		}
	}

	public bool GetRagdol()
	{
		return rdHelper.ragdolled;
	}


	public void MakeKick()
	{
		curInteractiveIvent = CharInteractiveIvent.makeKick;
	}

	public void StopKick()
	{
		// Only a pending kick is cleared; a pending grab survives.
		if (curInteractiveIvent == CharInteractiveIvent.makeKick) {
			curInteractiveIvent = CharInteractiveIvent.none;
		}
	}

	Transform grabedObjInHand;
	Transform grabedObjTargeted;

	public void Grab()
	{
		// Grab toggles: with something in hand it only drops it.
		if (grabedObjInHand) {
			Drop ();
			return;
		}

		if (curState == CharState.walking && grabedObjInHand == null) {
			// Searches a 0.5 radius sphere half a unit ahead and up. The last qualifying collider
			// wins, and any part of a character, including this one, is skipped.
			Collider[] objs = Physics.OverlapSphere (transform.position + (transform.forward / 2) + Vector3.up/2, 0.5f);

			foreach (Collider col in objs) {
				if (col.GetComponent<Rigidbody> () && col.GetComponentInParent<DZHumanController>() == null) {
					grabedObjTargeted = col.transform;

					// Only marks the target; the pickup happens later in GrabEventTakeEnter, when
					// the animation reaches it.
					curInteractiveIvent = CharInteractiveIvent.grab;
				}
			}
		}
	}

	public void Drop()
	{
		if (grabedObjInHand == null) {
			return;
		}

		// Undoes GrabEventTakeEnter: the object regains its collider and physics and leaves the
		// hand.
		grabedObjInHand.GetComponent<Collider> ().enabled = true;

		grabedObjInHand.GetComponent<Rigidbody> ().isKinematic = false;
		grabedObjInHand.SetParent (null);
		grabedObjInHand = null;
	}

	void FixedUpdate()
	{

		if (carSitting) {

			// Negative MoveUp applies the handbrake; otherwise MoveTurn steers, and MoveForward is
			// passed as both accel and footbrake.
			if (MoveUp < 0) {
				carController.Move (0, 0, 0, 1);
			} else {
				carController.Move (MoveTurn, MoveForward, MoveForward, 0);
			}

			if (MoveUp > 0) {
				Transform rcr = carSitting.GetComponentInParent<CarController> ().RocketLaunch ();
				rcr.GetComponent<DZRocket> ().parent = carSitting.GetComponentInParent<CarController> ();
				// Resetting through the setter with 0 skips its jump branch, so each positive
				// MoveUp fires one rocket.
				MoveUp = 0;
			}

			return;
		}

		// pereshagivanieBefore lasts exactly one step, so the animator sees Pereshag true once,
		// followed by 0.5 s of pereshagivanie.
		if (curState == CharState.pereshagivanieBefore) {
			curState = CharState.pereshagivanie;
			startZacepUp = Time.time;
		} else if (curState == CharState.pereshagivanie && Time.time > startZacepUp + 0.5f) {
			curState = CharState.walking;
			m_Rigidbody.isKinematic = false;
		}

		// While hanging, forward input starts the 2.5 s climb and backward input lets go.
		if (curState == CharState.zacep) {
			if (MoveForward > 0) {
				curState = CharState.zacepToUp;
				startZacepUp = Time.time;
			}

			if (MoveForward < 0) {
				curState = CharState.walking;
				m_Rigidbody.isKinematic = false;
			}
		}

		if (curState == CharState.zacepToUp && Time.time > startZacepUp + 2.5) {
			curState = CharState.walking;
			m_Rigidbody.isKinematic = false;
		}

		if (curState == CharState.walking) {
			CheckGroundStatus ();
		

			//Check platform
			Vector3 pointUgol;
			Vector3 pointUgolNormal;
			// A ledge at 1.9 units hangs the character facing the wall, 1.6 below the edge and
			// 0.25 out; an edge at y 3.6 puts it at y 2.0.
			if (MoveUp > 0 && DetectPlatform (1.9f, out pointUgol, out pointUgolNormal)) {
				transform.forward = -pointUgolNormal;
				transform.position = pointUgol + Vector3.down * 1.6f + pointUgolNormal  * 0.25f;

				m_Rigidbody.velocity = Vector3.zero;
				m_Rigidbody.isKinematic = true;
				curState = CharState.zacep;

			}else if(MoveForward > 0 && m_GroundNormal.y >= m_GroundNormalStandingY && DetectPlatform (1f, out pointUgol, out pointUgolNormal))
			{
				// A ledge under 0.3 above the feet is stepped onto directly. Higher ones move the
				// character 0.3 toward the wall and start the step-over.
				if (pointUgol.y - transform.position.y < 0.3f) {
					transform.position += Vector3.up * (pointUgol.y - transform.position.y );
				} else {
				transform.position = transform.position - pointUgolNormal * 0.3f;

				m_Rigidbody.velocity = Vector3.zero;
				m_Rigidbody.isKinematic = true;
				curState = CharState.pereshagivanieBefore;
				}
			}


			if (!rdHelper.ragdolled) {
				if (!FightingMode || MoveForward != 0) {
					// MoveTurn 1 turns at 90 degrees per second. In FightingMode, turning happens
					// only while moving.
					transform.rotation *= Quaternion.AngleAxis (turningSpeed * Time.fixedDeltaTime * MoveTurn, Vector3.up);
				}
			} else {

				if (MoveForward != 0 || MoveTurn != 0) {
					// A ragdolled character gets up on any input once 3 s have passed.
					if (rdHelper.RagdoledTime < Time.time - 3f) {
						SetRagdol (false);
					}
				}

			}
		
			if (m_GroundNormal.y < m_GroundNormalStandingY) {
				if (m_Rigidbody.velocity.magnitude < 0.2f) {
					// On steep ground or in the air, a near-still body gets a forward nudge plus a
					// random 0 or 1 downward.
					m_Rigidbody.velocity = transform.forward + Vector3.down * Random.Range (0, 2);
				}
			}
		}


		UpdateAnimatorParams ();

	}

	private bool DetectPlatform(float heigh, out Vector3 pointUgol, out Vector3 pointUgolNormal)
	{
		
		RaycastHit hit;

		pointUgol = Vector3.zero;
		pointUgolNormal = Vector3.zero;

		// The forward ray at the given height must be clear. A downward ray from 0.5 ahead must
		// then hit near-flat ground within 0.9, meaning a ledge top between heigh minus 0.9 and
		// heigh above the feet.
		if (!Physics.Raycast (transform.position + Vector3.up * heigh, transform.forward, 0.5f) && Physics.Raycast (transform.position + Vector3.up * heigh + transform.forward * 0.5f, Vector3.down, out hit, 0.9f)) {
			if (hit.normal.y >= 0.9f) {
				
				Vector3 ledgeTop = hit.point;

				// A horizontal ray from 0.5 behind and 0.1 below the top finds the wall face. The
				// first static hit gives the edge point, at the top's height, and the wall's
				// horizontal normal.
				RaycastHit []hits = Physics.RaycastAll (hit.point - transform.forward * 0.5f + Vector3.down * 0.1f, transform.forward, 1f);

				foreach (RaycastHit h in hits) {
					if (h.rigidbody == null) {
						hit = h;


						pointUgol = hit.point;
						pointUgol.y = ledgeTop.y;
						pointUgolNormal = hit.normal;
						pointUgolNormal.y = 0;
						pointUgolNormal.Normalize ();

						return true;
					}
				}
			
			}
		}




		return false;
	}

	void UpdateAnimatorParams()
	{

		// Each special state sets its flags and returns, so walking parameters stay untouched
		// during it.
		if (curState == CharState.pereshagivanieBefore) {
			m_Animator.SetBool ("Falling", false);
			m_Animator.SetBool ("Pereshag", true);
			m_Animator.SetFloat ("Forward", 0);
			return;
		}

		if (curState == CharState.pereshagivanie) {
			m_Animator.SetBool ("Falling", false);
			m_Animator.SetBool ("Pereshag", false);
			m_Animator.SetFloat ("Forward", 0);
			return;
		}

		if (curState == CharState.zacep) {
			m_Animator.SetBool ("Falling", false);
			m_Animator.SetBool ("Zacep", true);
			return;
		}

		if (curState == CharState.zacepToUp) {
			m_Animator.SetBool ("Falling", false);
			m_Animator.SetBool ("Zacep", false);
			m_Animator.SetBool ("ZacepUp", true);
			m_Animator.SetFloat ("Forward", 0);
			return;
		}

		m_Animator.SetBool ("Zacep", false);
		m_Animator.SetBool ("Pereshag", false);



		if (m_GroundNormal.y >= m_GroundNormalStandingY) {
			m_Animator.SetBool ("Falling", false);

			// Turn is fed only when nearly stopped (|MoveForward| at most 0.2), so turning
			// animates in place but not while walking.
			if (Mathf.Abs (MoveForward) <= 0.2f) {
				m_Animator.SetFloat ("Turn", MoveTurn);
			} else {
				m_Animator.SetFloat ("Turn", 0);
			}
			m_Animator.SetFloat ("Forward", MoveForward);

			m_Animator.SetBool ("FightingMode", FightingMode);

			if (curInteractiveIvent == CharInteractiveIvent.grab) {
				// The pending event is cleared whether or not it fires, so a request made during
				// the cooldown is lost unless it is sent again.
				curInteractiveIvent = CharInteractiveIvent.none;
				if (Time.time > intaractiveTimeOutStamp) {
					m_Animator.SetTrigger ("Grab");
					intaractiveTimeOutStamp = Time.time + 0.5f;
				}
			}

			if (curInteractiveIvent == CharInteractiveIvent.makeKick) {
				curInteractiveIvent = CharInteractiveIvent.none;
				if (Time.time > intaractiveTimeOutStamp) {


					// Holding an object selects KickT4 as a throw, with triple force when moving.
					if (grabedObjInHand) {
						m_Animator.SetTrigger ("KickT4");
						kickForce = 1;
						if (MoveForward > 0) {
							kickForce = 3;
						}
					} else {
					
						if (MoveForward == 0) {
							// Random.Range with ints excludes the upper bound: a standing kick
							// picks KickT3 or KickT4 with a 0.2 s cooldown, and a moving kick
							// picks KickT1 or KickT2 with a 1 s cooldown.
							m_Animator.SetTrigger ("KickT" + Random.Range (3, 5));
							kickForce = 1;
							intaractiveTimeOutStamp = Time.time + 0.2f;
						}

						if (MoveForward > 0) {
							m_Animator.SetTrigger ("KickT" + Random.Range (1, 3));
							kickForce = 2;
							intaractiveTimeOutStamp = Time.time + 1f;
						}
					}



				}
			}

		} else {
			m_Animator.SetBool ("Falling", true);
		}
	}

	float intaractiveTimeOutStamp;

	void OnCollisionEnter(Collision c)
	{
		foreach (ContactPoint p in c) {
			if (p.otherCollider.attachedRigidbody) {

				Vector3 vol = p.otherCollider.attachedRigidbody.velocity;
				// Any contact with a rigidbody faster than 5 ragdolls the character, then throws
				// the second Rigidbody in the hierarchy along the contact normal at speed 10.
				if (vol.magnitude > 5) {
					SetDamage ();



					if (GetComponentsInChildren<Rigidbody> ().Length > 1) {
						GetComponentsInChildren<Rigidbody> () [1].velocity = p.normal * 10f;
					}

					break;
				}

			}
		}
	}

	float startZacepUp;

	public void OnAnimatorMove()
	{
		// Climbing and stepping run on a kinematic body, so root motion moves the transform
		// directly.
		if (curState == CharState.zacepToUp || curState == CharState.pereshagivanie) {
			transform.position += m_Animator.deltaPosition;
			return;
		}


		if (m_GroundNormal.y >= m_GroundNormalStandingY) {
			if (Time.deltaTime > 0) {
				// On ground, root motion becomes velocity with the vertical part kept: a 0.02 step
				// over 0.02 s gives 1 unit per second. Below 0.3, the body is translated directly
				// instead.
				Vector3 velocity = (m_Animator.deltaPosition) / Time.deltaTime;
				velocity.y = m_Rigidbody.velocity.y;
				m_Rigidbody.velocity = velocity;
				if (m_Rigidbody.velocity.magnitude < 0.3f) {
					m_Rigidbody.velocity = Vector3.zero;
					transform.position += m_Animator.deltaPosition;
				}
			}
		}
	}

	void KickAnimEvent()
	{
		if (grabedObjInHand) {
			Transform obj = grabedObjInHand;
			Drop ();
			// A thrown object gets 10 × kickForce forward plus 2 up.
			obj.GetComponent<Rigidbody> ().velocity = transform.forward * 10 * kickForce  + Vector3.up * 2f;
		} else {
			RaycastHit[] hits = Physics.RaycastAll (transform.position + Vector3.up, transform.forward, 1f);
			float force = 10f * kickForce;
			foreach (RaycastHit hit in hits) {
				// Only limbs of another character qualify: the hit must have a rigidbody and a
				// DZHumanController in a parent, not on itself, and that parent must not be this
				// character. Only the first such hit is struck.
				if (hit.rigidbody && hit.transform.GetComponentInParent<DZHumanController> () && hit.transform.GetComponent<DZHumanController> () == null && hit.transform.GetComponentInParent<DZHumanController> ().transform.GetInstanceID () != transform.GetInstanceID ()) {
					hit.transform.GetComponentInParent<DZHumanController> ().SetDamage ();
					hit.rigidbody.AddForce ((transform.forward + Vector3.up) * force, ForceMode.VelocityChange);

					break;
				}
			}
		}


	}

	void GrabEventTakeEnter()
	{
		// A disabled collider means another hand already holds the object, so it cannot be taken
		// twice.
		if (grabedObjTargeted == null || !grabedObjTargeted.GetComponent<Collider> ().enabled) {
			return;
		}
		
		grabedObjInHand = grabedObjTargeted;

		grabedObjInHand.GetComponent<Collider> ().enabled = false;
		grabedObjInHand.GetComponent<Rigidbody> ().isKinematic = true;
		Transform rightHand = m_Animator.GetBoneTransform (HumanBodyBones.RightHand);
		// The object rides on the right-hand bone with a small fixed offset and zero local
		// rotation.
		grabedObjInHand.SetParent (rightHand);
		grabedObjInHand.localPosition = Vector3.up * 0.1f + Vector3.forward * 0.05f;
		grabedObjInHand.localRotation = new Quaternion ();
	}

	public void SetDamage()
	{
		SetRagdol (true);
	}

	void CheckGroundStatus()
	{
		RaycastHit hitInfo;
		// Root motion is switched on only while grounded, and ground status is checked only in the
		// walking state.
		if (Physics.Raycast (transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance)) {

			if (m_Rigidbody.velocity.y < FallingSpeedYCrashLimit) {
				SetRagdol (true);
			}

			m_GroundNormal = hitInfo.normal;
			m_Animator.applyRootMotion = true;
		}
		else
		{
			m_GroundNormal = Vector3.down;
			m_Animator.applyRootMotion = false;
		}
	}
}
