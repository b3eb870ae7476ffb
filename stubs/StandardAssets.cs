// Plain stand-ins for the parts of Unity's Standard Assets that the game uses unchanged (not their
// code): the input manager reads the engine stand-in's Input; the car's AI, user control and audio
// are only switched on and off by the game, so they hold nothing.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		public static float GetAxis(string name) {
			return Input.GetAxis(name);
		}

		public static bool GetButtonDown(string name) {
			return Input.GetButtonDown(name);
		}

		public static bool GetButtonUp(string name) {
			return Input.GetButtonUp(name);
		}
	}
}

namespace UnityStandardAssets.Vehicles.Car {
	public class CarAIControl : MonoBehaviour {
	}

	public class CarUserControl : MonoBehaviour {
	}

	public class CarAudio : MonoBehaviour {
	}
}

namespace UnityStandardAssets.Vehicles.Ball {
	/// <summary>Only so that the game's using compiles.</summary>
	internal class BallNamespace {
	}
}
