// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, attributes and exceptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string _name = "";
		internal bool destroyed, pendingDestroy;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, null)) return !alive(b);
			if (ReferenceEquals(b, null)) return !alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.instantiate(original, null); }
		/// <summary>
		/// rotation is ignored in this stub, unlike Unity, which gives the copy that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.instantiate(original, position); }

		// The object goes at the end of the frame.
		public static void Destroy(Object obj) {
			if (!alive(obj) || obj.pendingDestroy) return;
			obj.pendingDestroy = true;
			EngineHost.pendingDestroys.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool _activeSelf = true;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			attach(new Transform());
			EngineHost.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return _activeSelf; } }
		internal bool activeInHierarchy {
			get { return _activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) return;
			_activeSelf = value;
			refreshTree();
		}

		internal void setActiveSilently(bool value) { _activeSelf = value; }

		// Sends Awake/OnEnable/OnDisable wherever the active state of this object or a child changed.
		internal void refreshTree() {
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.refresh();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.refreshTree();
		}

		internal void attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(componentType, true);
			attach(c);
			if (c is MonoBehaviour mb) mb.refresh();
			return c;
		}

		public T[] GetComponents<T>() where T : Component { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		internal Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		// Ends the object and its children (OnDisable, OnDestroy), leaving no trace in the scene.
		internal void destroyNow() {
			if (destroyed) return;
			if (transform.parentT != null) transform.parentT.children.Remove(transform);
			transform.parentT = null;
			destroyTree();
		}

		void destroyTree() {
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.ending();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.destroyTree();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			EngineHost.objects.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		// Copies this built-in component's state from the original of an Instantiate.
		internal virtual void copyFrom(Component original, Cloner cloner) { }

		// Destroy(component): a Transform goes only with its object.
		internal void destroyNow() {
			// Destroying a Transform on its own silently does nothing in this stub, unlike Unity,
			// which logs an error for it.
			if (destroyed || this is Transform) return;
			if (this is MonoBehaviour mb) mb.ending();
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) mb.refresh();
			}
		}

		internal override void copyFrom(Component original, Cloner cloner) { _enabled = ((Behaviour)original)._enabled; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, onEnabled, started;

		// Awake once the object is active; OnEnable/OnDisable as the script's live state changes.
		internal void refresh() {
			if (destroyed || gameObject.destroyed) return;
			bool active = gameObject.activeInHierarchy;
			if (active && !awoken) {
				awoken = true;
				Messages.send(this, "Awake");
				if (destroyed) return;
			}
			bool live = active && enabled && awoken;
			if (live && !onEnabled) {
				onEnabled = true;
				Messages.send(this, "OnEnable");
			} else if (!live && onEnabled) {
				onEnabled = false;
				Messages.send(this, "OnDisable");
			}
			if (!active) EngineHost.stopCoroutines(this, null);
		}

		internal void ending() {
			if (onEnabled) {
				onEnabled = false;
				Messages.send(this, "OnDisable");
			}
			if (awoken) Messages.send(this, "OnDestroy");
			EngineHost.stopCoroutines(this, null);
		}

		internal override void copyFrom(Component original, Cloner cloner) {
			base.copyFrom(original, cloner);
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Cloner.isSerialized(f)) f.SetValue(this, cloner.copyValue(f.GetValue(original)));
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.startCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Messages.find(GetType(), methodName, value == null ? -1 : 1);
			// A method that is not found throws here, unlike Unity, which logs that the coroutine
			// couldn't be started and goes on.
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return EngineHost.startCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.stopCoroutines(this, methodName); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition, _localScale = Vector3.one;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 lossyScale { get { return parentT == null ? _localScale : Vector3.Scale(parentT.lossyScale, _localScale); } }

		// No rotation is used: world = parent position + parent scale * local position.
		public Vector3 position {
			get { return parentT == null ? _localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, _localPosition); }
			set { _localPosition = parentT == null ? value : divide(value - parentT.position, parentT.lossyScale); }
		}

		static Vector3 divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		// Setting the parent keeps the world position and scale, as in Unity.
		public Transform parent {
			get { return parentT; }
			set {
				if (value == parentT) return;
				for (Transform t = value; t != null; t = t.parentT) if (t == this) return;
				Vector3 worldPosition = position, worldScale = lossyScale;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = worldPosition;
				_localScale = value == null ? worldScale : divide(worldScale, value.lossyScale);
				gameObject.refreshTree();
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void Translate(Vector3 translation) { position += translation; }

		internal override void copyFrom(Component original, Cloner cloner) {
			var o = (Transform)original;
			_localPosition = o._localPosition;
			_localScale = o._localScale;
		}
	}

	// Instantiate: copies a hierarchy, its components and their serialized fields, remapping references into the copy.
	internal class Cloner {
		readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		readonly List<(Component original, Component copy)> parts = new List<(Component, Component)>();

		internal static Object instantiate(Object original, Vector3? position) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			// Only game objects and components can be copied in this stub, unlike Unity, which
			// also instantiates other objects such as assets.
			if (source == null) throw new ArgumentException("Instantiate copies game objects and components only.");
			var cloner = new Cloner();
			GameObject root = cloner.shell(source, null);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in cloner.parts) to.copyFrom(from, cloner);
			root.transform.position = position ?? source.transform.position;
			root.refreshTree();
			return cloner.map[original];
		}

		// Creates the copy's objects and components (their constructors run; no messages yet).
		GameObject shell(GameObject source, Transform parent) {
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.setActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			parts.Add((source.transform, copy.transform));
			if (parent != null) {
				copy.transform.parentT = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in source.components.Skip(1)) {
				if (c.destroyed) continue;
				var part = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.attach(part);
				map[c] = part;
				parts.Add((c, part));
			}
			foreach (Transform child in source.transform.children) shell(child.gameObject, copy.transform);
			return copy;
		}

		internal static bool isSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeFieldAttribute), true)) return false;
			return isSerializable(f.FieldType, true);
		}

		static bool isSerializable(Type t, bool allowList) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowList && t.GetArrayRank() == 1 && isSerializable(t.GetElementType(), false);
			if (t.IsGenericType) return allowList && t.GetGenericTypeDefinition() == typeof(List<>) && isSerializable(t.GetGenericArguments()[0], false);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// Unity objects inside the copied hierarchy map to their copies; lists, arrays and serializable classes are copied.
		internal object copyValue(object v) {
			// A null field stays null in the copy, unlike Unity, whose serializer does not keep
			// null for fields of custom serializable classes and gives them a new instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a) {
				Array result = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) result.SetValue(copyValue(a.GetValue(i)), i);
				return result;
			}
			if (v is IList list) {
				var result = (IList)Activator.CreateInstance(t);
				foreach (object item in list) result.Add(copyValue(item));
				return result;
			}
			object clone = Activator.CreateInstance(t, true);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (isSerialized(f)) f.SetValue(clone, copyValue(f.GetValue(v)));
			return clone;
		}
	}

	// Unity's messages, found by reflection (public or not) on the script's class and its bases.
	internal static class Messages {
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// parameters: -1 any count, else the exact count.
		internal static MethodInfo find(Type type, string name, int parameters) {
			var key = (type, name, parameters);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
			return cache[key] = found;
		}

		// Calls the message if the script has it; an IEnumerator result runs as a coroutine. Exceptions are logged, as Unity does.
		internal static void send(MonoBehaviour target, string name, params object[] args) {
			MethodInfo m = find(target.GetType(), name, args.Length);
			if (m == null) return;
			try {
				if (m.Invoke(target, args.Length == 0 ? null : args) is IEnumerator routine) target.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.logException(e.InnerException);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspectorAttribute : Attribute { }
	public sealed class ExecuteInEditModeAttribute : Attribute { }
	public sealed class NotRenamedAttribute : Attribute { }
	public sealed class NotConvertedAttribute : Attribute { }

	// Adding a script also adds the component it requires, if missing.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
	public class MissingComponentException : Exception { public MissingComponentException(string message) : base(message) { } }
	public class UnassignedReferenceException : Exception { public UnassignedReferenceException(string message) : base(message) { } }
}

// Named by a using in the scripts; nothing in it is used.
namespace UnityEngineInternal {
	internal static class Empty { }
}
