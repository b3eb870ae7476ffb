using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: what Unity's player would do for the game. It loads the menu and then runs typed
/// commands, each for at least one frame of 0.02 s.
/// </summary>
public static class Host {
	public static void Main() {
		Start(Path.Combine(Directory.GetCurrentDirectory(), "save"));
		Console.WriteLine(Do("show"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			string output = Do(line);
			if (output.Length > 0) {
				Console.WriteLine(output);
			}
		}
	}

	/// <summary>Builds the prefabs, registers the scenes and loads the menu.</summary>
	public static void Start(string dataPath) {
		Scenes.Setup(dataPath);
		SceneManager.LoadScene(0);
		Engine.Frame();
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Do(string line) {
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string cmd = w.Length > 0 ? w[0] : "";
		string arg = w.Length > 1 ? w[1] : null;
		float value = 0;
		// With three words the number is the third one (axis Vertical 0.5), otherwise the second
		// (wait 1.5). The invariant culture keeps "0.5" valid under any locale.
		bool number = w.Length > 2 ? float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value) : arg != null && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		int frames = 1;
		switch (cmd) {
		case "click":
			Button b = arg == null ? null : GameObject.Find(arg)?.GetComponent<Button>();
			// Find matches only active objects, so a button on a hidden panel is refused, and so
			// is a grey one, without running a frame.
			if (b == null || !b.enabled) {
				return "no active, enabled button " + arg;
			}
			b.onClick.Invoke();
			break;
		case "key":
			if (!Enum.TryParse(arg, out KeyCode key)) {
				return "unknown key " + arg + " (keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")";
			}
			Input.PressKey(key);
			break;
		case "axis":
			if (arg != "Vertical" && arg != "Horizontal" || w.Length != 3 || !number) {
				return "usage: axis Vertical|Horizontal VALUE";
			}
			Input.SetAxis(arg, value);
			break;
		case "down":
		case "up":
			if (arg != "Jump") {
				return "unknown button " + arg + " (buttons: Jump)";
			}
			Input.PressButton(arg, cmd == "down");
			break;
		case "wait":
			if (!number || value < 0) {
				return "usage: wait SECONDS";
			}
			// At 0.02 s a frame, wait 1 runs 50 frames, and wait 0 still runs one.
			frames = Math.Max(1, (int)Math.Round(value / Time.fixedDeltaTime));
			break;
		case "scene":
			// Fractions such as 1.5 are refused.
			if (!number || value < 0 || value > 2 || value != (int)value) {
				return "usage: scene 0|1|2";
			}
			SceneManager.LoadScene((int)value);
			break;
		case "show":
			Engine.Frame();
			return Screen();
		default:
			return "unknown command " + cmd + " (commands: click, key, axis, down, up, wait, scene, show)";
		}
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
		}
		return "";
	}

	/// <summary>The screen: texts, score labels, bars, scroll lists, tinted markers and buttons (grey ones marked).</summary>
	public static string Screen() {
		var lines = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.name + ": " + t.text).ToList();
		lines.AddRange(UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.name + ": " + t.text));
		// Images on buttons are left out, so only bars list a fill, given to two decimals.
		lines.AddRange(UnityEngine.Object.FindObjectsOfType<Image>().Where(i => !i.GetComponent<Button>()).Select(i => i.name + ": " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)));
		lines.AddRange(UnityEngine.Object.FindObjectsOfType<ScrollRect>().Select(s => s.name + ": " + s.verticalNormalizedPosition.ToString("0.00", CultureInfo.InvariantCulture)));
		foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>()) {
			if (r.material.colors.TryGetValue("_TintColor", out Color c)) {
				// A tint with more red than blue reads as red, and equal channels read as blue.
				lines.Add(r.transform.parent.name + ": " + (c.r > c.b ? "red" : "blue"));
			}
		}
		lines.Add("Buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name + (b.enabled ? "" : " (grey)"))));
		return string.Join(Environment.NewLine, lines);
	}
}
