/*
 * Keeps a character's Rigidbody on the ground using two FootPlacementData children, and applies
 * the Animator's root motion directly to the transform. Each physics step turns gravity on when
 * either foot reports onGraund 0. Otherwise gravity is off, and the body gets a small upward
 * velocity when both feet report 2, or is held still.
 */
using UnityEngine;

public class DZCharController : MonoBehaviour
{
	Animator m_Animator;
	Rigidbody m_Rigidbody;

	FootPlacementData []foots;

	bool bothLegOnGrTrigger = false;

	float graunDetectOffset = 1;

	void Start()
	{
		// FixedUpdate indexes foots[0] and foots[1], so at least two FootPlacementData children
		// are required.
		foots = GetComponentsInChildren<FootPlacementData>();
		m_Animator = GetComponentInChildren<Animator> ();
		m_Rigidbody = GetComponent<Rigidbody> ();

		m_Animator.applyRootMotion = true;
	}

	void FixedUpdate()
	{
		if(foots[0].onGraund == 0 || foots[1].onGraund == 0)
		{
			m_Rigidbody.useGravity = true;
		}else{

			if(foots[0].onGraund == 2 && foots[1].onGraund == 2)
			{
				m_Rigidbody.velocity = Vector3.up * 0.1f;
			}else{
				m_Rigidbody.velocity = Vector3.zero;
			}

			m_Rigidbody.useGravity = false;

		}

	}

	void FixedUpdate1()
	{
		MonoBehaviour.print (foots.Length);
		MonoBehaviour.print (foots[0].GetCurrentFootWeight ());
		MonoBehaviour.print (foots[1].GetCurrentFootWeight ());

		


		UnityEngine.Debug.DrawLine (transform.position + transform.up * graunDetectOffset, transform.position + transform.up * graunDetectOffset - transform.up * graunDetectOffset);

		RaycastHit hit;
		// The ray starts graunDetectOffset above the origin, runs slightly past the origin, and
		// hits only layer 0.
		if (Physics.Raycast (transform.position + transform.up * graunDetectOffset, -transform.up, out hit, graunDetectOffset + 0.05f, 1 << 0)) {
			Vector3 moveDir = -transform.position + hit.point;

			float sp = 3;
			// Moves toward the ground point at three times its distance per second, but snaps onto
			// it once that speed falls below fixedDeltaTime.
			if (moveDir.magnitude * sp > Time.fixedDeltaTime) {
				m_Rigidbody.velocity = moveDir * sp;
			} else {
				transform.position = hit.point;
				m_Rigidbody.velocity = Vector3.zero;
			}

			m_Rigidbody.useGravity = false;
		} else {
			m_Rigidbody.useGravity = true;
		}


	}

	public void OnAnimatorMove()
	{
		// Root motion bypasses the Rigidbody here and is added straight to the transform.
		transform.position += m_Animator.deltaPosition;
		transform.rotation *= m_Animator.deltaRotation;
	}
}
