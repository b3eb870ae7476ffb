// A plain stand-in for the Unity engine (not Unity's code): objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int lastId;
		[NonSerialized] int id = ++lastId;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID() {
			return id;
		}

		static bool Alive(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return Alive(o);
		}

		public override bool Equals(object o) {
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode() {
			return id;
		}

		public static void Destroy(Object obj, float t = 0) {
			if (obj) {
				Engine.destroys.Add((Time.time + t, obj));
			}
		}

		public static T Instantiate<T>(T original) where T : Object {
			GameObject go = original is Component c ? c.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = go.CopyTree(null, map);
			foreach (var pair in map) {
				if (pair.Key is Component from) {
					Engine.CopyFields(from, (Component)pair.Value, map);
				}
			}
			foreach (Component n in copy.GetComponentsInChildren<Component>(true)) {
				Engine.Awake(n);
			}
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = copy is Component c ? c.transform : ((GameObject)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects) {
				if (go.activeInHierarchy) {
					if (type.IsInstanceOfType(go)) {
						found.Add(go);
					}
					found.AddRange(go.components.Where(type.IsInstanceOfType));
				}
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool asset;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		/// <summary>A new object is an asset while the host builds prefabs, else a live scene object.</summary>
		public GameObject(string name = "GameObject") {
			this.name = name;
			asset = Engine.buildingAssets;
			transform = AddComponent<Transform>();
			if (!asset) {
				Engine.objects.Add(this);
			}
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes here; Unity also sends OnDisable or OnEnable to the components
		/// when the state changes.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (!asset && !(c is Transform)) {
				Engine.Awake(c);
			}
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeSelf) {
				return;
			}
			list.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children) {
				child.gameObject.Collect(list, includeInactive);
			}
		}

		/// <summary>
		/// The name is matched whole, so a path such as a/b finds nothing here, unlike Unity, where
		/// a slash-separated name walks down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map) {
			// The copy keeps the original's name, unlike Unity's Instantiate, which adds (Clone)
			// to it.
			var copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.parent = parent;
			parent?.children.Add(copy.transform);
			foreach (Component c in components) {
				if (!(c is Transform)) {
					var n = (Component)Activator.CreateInstance(c.GetType());
					n.gameObject = copy;
					copy.components.Add(n);
					map[c] = n;
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.CopyTree(copy.transform, map);
			}
			return copy;
		}

		internal void Kill() {
			Engine.Send(this, "OnDestroy");
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Component c in components) {
				c.destroyed = true;
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.Kill();
			}
			transform.SetParent(null);
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject gameObjectField;

		public GameObject gameObject {
			get { return gameObjectField; }
			internal set { gameObjectField = value; }
		}

		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.GetComponent<T>();
				if (c != null) {
					return c;
				}
			}
			return default(T);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.Timer { target = this, method = methodName, due = Time.time + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Timer { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName) {
			Engine.invokes.RemoveAll(t => t.target == this && t.method == methodName);
		}

		public static void print(object message) {
			Console.WriteLine(message);
		}
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform parentField;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		/// <summary>
		/// Write only here, unlike Unity, where localEulerAngles can also be read.
		/// </summary>
		public Vector3 localEulerAngles {
			set { localRot = Quaternion.Euler(value); }
		}

		public Transform parent {
			get { return parentField; }
			// The setter is internal here, while Unity lets game code set parent directly, so game
			// code can only reparent through SetParent.
			internal set { parentField = value; }
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 lossyScale {
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parent == null ? localPos : parent.TransformPoint(localPos); }
			set { localPos = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localPos + localRot * Vector3.Scale(localScale, p);
			return parent == null ? local : parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(localRot) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPos);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		/// <summary>Keeps the world pose.</summary>
		public void SetParent(Transform p) {
			// Only position and rotation are kept; localScale stays as it was, unlike Unity, which
			// also adjusts it to keep the world scale.
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public void LookAt(Vector3 worldPosition) {
			forward = worldPosition - position;
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void Translate(float x, float y, float z) {
			position += rotation * new Vector3(x, y, z);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored, so adding a component never adds the one it requires, unlike Unity,
		/// which adds the required component automatically.
		/// </summary>
		public RequireComponent(Type type) {
		}
	}
}
