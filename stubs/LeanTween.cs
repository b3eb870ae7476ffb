// A plain stand-in for the LeanTween tweening library (not its code): value tweens with a delay and a
// clamped loop, run each frame by a hidden updater object that init makes.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear }

public class LTDescr {
	internal GameObject owner;
	internal Action<float> callback;
	internal float from, to, time, delay, passed;
	internal bool loop;

	public LTDescr setDelay(float delay) {
		this.delay = delay;
		return this;
	}

	/// <summary>At the end the value jumps back to from and runs again.</summary>
	public LTDescr setLoopClamp() {
		loop = true;
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType) {
		return this;
	}
}

public class LeanTween : MonoBehaviour {
	static LeanTween updater;
	readonly List<LTDescr> tweens = new List<LTDescr>();

	public static void init() {
		if (updater == null) {
			updater = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
		init();
		var d = new LTDescr { owner = gameObject, callback = callOnUpdate, from = from, to = to, time = time };
		updater.tweens.Add(d);
		return d;
	}

	void Update() {
		foreach (LTDescr d in tweens.ToArray()) {
			d.passed += Time.deltaTime;
			float t = (d.passed - d.delay) / d.time;
			if (d.owner == null || t >= 1 && !d.loop) {
				tweens.Remove(d);
			}
			if (d.owner == null || t < 0) {
				continue;
			}
			if (t >= 1 && d.loop) {
				d.passed -= d.time;
				t -= 1;
			}
			d.callback(d.from + (d.to - d.from) * Math.Min(t, 1));
		}
	}
}
