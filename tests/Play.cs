using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's host as a player would, on a save folder of the test's own.</summary>
public static class Play {
	public static void Start(params (string key, int value)[] prefs) {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "race-tests", Guid.NewGuid().ToString());
		foreach (var (key, value) in prefs) {
			PlayerPrefs.SetInt(key, value);
		}
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		Host.Start(Application.persistentDataPath);
	}

	/// <summary>Runs the commands; each must be understood.</summary>
	public static void Do(params string[] commands) {
		foreach (string c in commands) {
			Assert.Equal("", Host.Do(c));
		}
	}

	public static T Find<T>(string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	public static string Text(string name) {
		return Find<Text>(name).text;
	}

	public static T[] All<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	/// <summary>Starts a level from the menu, its rival count set first; frames more run after the load.</summary>
	public static void Race(int rivals, string level = "Level1", int frames = 1) {
		Do("click Apply");
		Find<RacingLevelBtn>(level).aiCount = rivals;
		Do("click " + level);
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
		}
	}

	public static DZHumanController Player() {
		return All<DZHumanController>().First(h => h.GetComponent<DZUserHumanControll>().enabled);
	}

	public static Transform PlayerCar() {
		return Player().carSitting.transform.root;
	}

	/// <summary>Full throttle, steering at the player's next checkpoint, until done or the time is up.</summary>
	public static bool Drive(Func<bool> done, float seconds = 90) {
		Input.SetAxis("Vertical", 1);
		for (float t = 0; t < seconds && !done(); t += Time.deltaTime) {
			DZHumanController p = Player();
			if (p.carSitting) {
				Vector3 h = PlayerCar().InverseTransformPoint(p.GetComponent<LastOtmetka>().CurOtmetkaTarget.position);
				Input.SetAxis("Horizontal", Mathf.Clamp(h.x / Mathf.Abs(h.z + 0.1f) * 3, -1, 1));
			}
			Engine.Frame();
		}
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		return done();
	}
}
