using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car {
	/// <summary>
	/// The game's own copy of the Standard Assets car, driving the car's Rigidbody directly: the
	/// velocity follows the heading, throttle is scaled by motor_bonuce and speed is capped at MaxSpeed.
	/// </summary>
	public class CarController : MonoBehaviour {
		public float motor_bonuce = 1;
		public Transform rocket;

		public float m_Topspeed = 100;	// km/h
		public float m_Acceleration = 10;
		public float m_BrakeDeceleration = 20;
		public float m_ReverseSpeed = 5;
		public float m_TurnRate = 90;	// degrees per second at full lock
		public float m_FullTurnSpeed = 10;	// below this, steering turns the car less

		Rigidbody m_Rigidbody;

		public float MaxSpeed {
			get {
				return m_Topspeed;
			}
			set {
				m_Topspeed = value;
			}
		}

		void Awake () {
			m_Rigidbody = GetComponent<Rigidbody> ();
		}

		/// <summary>
		/// accel 0..1 is throttle; footbrake below 0 brakes and then reverses; handbrake brakes to a stop.
		/// </summary>
		public void Move (float steering, float accel, float footbrake, float handbrake) {
			steering = Mathf.Clamp (steering, -1, 1);
			accel = Mathf.Clamp (accel, 0, 1);
			footbrake = -1 * Mathf.Clamp (footbrake, -1, 0);
			handbrake = Mathf.Clamp (handbrake, 0, 1);

			Vector3 velocity = m_Rigidbody.velocity;
			float speed = Vector3.Dot (velocity, transform.forward);

			float grip = Mathf.Clamp (speed / m_FullTurnSpeed, -1, 1);
			transform.rotation *= Quaternion.AngleAxis (steering * grip * m_TurnRate * Time.fixedDeltaTime, Vector3.up);

			speed += accel * m_Acceleration * motor_bonuce * Time.fixedDeltaTime;
			if (footbrake > 0) {
				speed -= footbrake * (speed > 0 ? m_BrakeDeceleration : m_Acceleration) * Time.fixedDeltaTime;
			}
			if (handbrake > 0) {
				float brake = handbrake * m_BrakeDeceleration * Time.fixedDeltaTime;
				speed = Mathf.Abs (speed) <= brake ? 0 : speed - brake * (speed > 0 ? 1 : -1);
			}
			speed = Mathf.Clamp (speed, -m_ReverseSpeed, MaxSpeed / 3.6f);

			m_Rigidbody.velocity = transform.forward * speed + Vector3.up * velocity.y;
		}

		/// <summary>
		/// Launches the rocket just ahead of the car along its heading.
		/// </summary>
		public Transform RocketLaunch () {
			return Instantiate (rocket, transform.position + transform.forward * 3 + Vector3.up * 0.5f, transform.rotation);
		}
	}
}
