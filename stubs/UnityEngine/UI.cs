// A plain stand-in for the Unity engine (not Unity's code): rendering parts that hold state only, and
// the UI widgets and events that the game calls. Nothing is drawn; the host prints the texts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
	}

	public class Material : Object {
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}
	}

	public class Renderer : Component {
		public Material material = new Material();
		public Material[] sharedMaterials = new Material[0];
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1);
	}

	public class AudioSource : Behaviour {
	}

	public class Camera : Behaviour {
		/// <summary>The first live, active camera.</summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color = new Color(1, 1, 1);
		public float fillAmount = 1;
	}

	public class Button : Behaviour {
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
	}

	public class ScrollRect : Behaviour {
		public float verticalNormalizedPosition = 1;
	}
}

namespace UnityEngine.EventSystems {
	/// <summary>Only so that the game's using compiles.</summary>
	internal class EventSystemsNamespace {
	}
}
