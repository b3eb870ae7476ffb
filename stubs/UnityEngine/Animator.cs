// A plain stand-in for the Unity engine (not Unity's code): an Animator with parameters and, in place of
// the clips the game lacks, a plain controller that the prefab sets: a walking speed and the animation
// event (a method name) that each trigger sends after a delay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum HumanBodyBones { RightHand }

	public class Animator : Behaviour {
		/// <summary>Units per second at Forward 1, along the body's forward.</summary>
		public float walkSpeed;
		/// <summary>Trigger name to method name, sent eventDelay seconds after SetTrigger.</summary>
		public string[] eventTriggers = new string[0], eventMethods = new string[0];
		public float eventDelay = 0.3f;
		public bool applyRootMotion;
		[NonSerialized] Dictionary<string, float> values = new Dictionary<string, float>();
		[NonSerialized] List<(float due, string method)> events = new List<(float, string)>();
		[NonSerialized] bool stopped;

		public Vector3 deltaPosition { get; private set; }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
		public bool GetBool(string name) { return GetFloat(name) != 0; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return values.TryGetValue(name, out float v) ? v : 0; }

		public void SetTrigger(string name) {
			SetBool(name, true);
			int i = Array.IndexOf(eventTriggers, name);
			if (i >= 0) {
				events.Add((Time.time + eventDelay, eventMethods[i]));
			}
		}

		public void Play(int stateNameHash, int layer) {
			stopped = false;
		}

		public void Stop() {
			stopped = true;
		}

		public Transform GetBoneTransform(HumanBodyBones bone) {
			return GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == bone.ToString());
		}

		/// <summary>Once a frame: root motion to OnAnimatorMove, then the events that are due.</summary>
		internal void Tick() {
			deltaPosition = stopped ? Vector3.zero : transform.forward * walkSpeed * GetFloat("Forward") * Time.deltaTime;
			Engine.Send(gameObject, "OnAnimatorMove");
			foreach (var e in events.Where(e => e.due <= Time.time).ToList()) {
				events.Remove(e);
				if (!stopped) {
					Engine.Send(gameObject, e.method);
				}
			}
		}
	}
}
