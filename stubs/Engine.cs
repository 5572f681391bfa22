// The engine stand-in's own frame loop, not a Unity member: one call runs one 0.02 s frame of the scene.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static int scene;
		public static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static int frame;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float due;
		}

		// Start once for each new behaviour, then FixedUpdate, Update and the coroutines that are due, for active objects only.
		public static void RunFrame() {
			frame++;
			Time.time = frame * Time.deltaTime;
			foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Send(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
				Send(behaviour, "FixedUpdate", null);
			}
			foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
				Send(behaviour, "Update", null);
			}
			foreach (Routine routine in routines.ToArray()) {
				if (routine.due <= Time.time + 0.001f && routine.owner.gameObject.activeSelf) {
					routines.Remove(routine);
					Resume(routine.owner, routine.body);
				}
			}
		}

		// Clears the scene: its objects then equal null.
		public static void Clear() {
			scene++;
			objects.Clear();
			routines.Clear();
			frame = 0;
			Time.time = 0f;
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator body) {
			if (body.MoveNext()) {
				WaitForSeconds wait = body.Current as WaitForSeconds;
				float delay = wait != null ? wait.seconds : Time.deltaTime;
				routines.Add(new Routine { owner = owner, body = body, due = Time.time + delay });
			}
		}

		internal static void Send(MonoBehaviour target, string methodName, object value) {
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		internal static List<T> Active<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject obj in objects.ToArray()) {
				foreach (Component component in obj.components) {
					if (obj.activeSelf && component is T) {
						found.Add((T)component);
					}
				}
			}
			return found;
		}
	}
}
