// Stand-in for the Unity engine's objects, not the real engine: only what the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private readonly int scene = Engine.scene;

		public virtual string name { get; set; }

		// An object of a cleared scene equals null, as a destroyed one does in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.scene != Engine.scene;
			bool bNull = (object)b == null || b.scene != Engine.scene;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object obj) {
			return obj != null;
		}

		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original) {
			// Makes a new, empty GameObject that takes only the name with "(Clone)" added, whereas
			// Unity copies the original with its components, children and transform.
			return new GameObject(original.name + "(Clone)");
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			// This Transform is not put in the components list, so GetComponent<Transform>() gives
			// null here, while in Unity every GameObject's Transform is a component it finds.
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; }

		// Awake runs when a component is added to an active object, or when its object first becomes active.
		public void SetActive(bool value) {
			activeSelf = value;
			foreach (Component component in components.ToArray()) {
				Wake(component);
			}
		}

		void Wake(Component component) {
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (activeSelf && behaviour != null && !behaviour.awoken) {
				behaviour.awoken = true;
				Engine.Send(behaviour, "Awake", null);
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Wake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public bool CompareTag(string value) {
			return tag == value;
		}

		// Reaches every behaviour's method of that name, private ones too.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			foreach (Component component in components.ToArray()) {
				if (component is MonoBehaviour) {
					Engine.Send((MonoBehaviour)component, methodName, value);
				}
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(this, routine);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		private float yaw;
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 eulerAngles { get { return new Vector3(0f, yaw, 0f); } }

		// The scripts only turn round y.
		public void Rotate(float x, float y, float z) {
			yaw += y;
		}

		public Vector3 TransformDirection(Vector3 direction) {
			float angle = yaw * (float)System.Math.PI / 180f;
			float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
			return new Vector3(direction.x * cos + direction.z * sin, direction.y, direction.z * cos - direction.x * sin);
		}

		public Transform parent {
			get { return parentTransform; }
			// Unlike Unity, null cannot be set to detach, the old parent keeps this child, and the
			// position stays as set rather than following the parent.
			set {
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Transform GetChild(int index) {
			return children[index];
		}
	}
}
