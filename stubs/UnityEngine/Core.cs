// Stand-in for the engine (UnityEngine): the object model. Object (fake null after Destroy),
// GameObject (hierarchy, tags, activity, component lookups, Find), Component, Behaviour and
// MonoBehaviour (coroutines), and Instantiate cloning a hierarchy like the engine's serializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: an Object whose ==, Equals and bool conversion treat
	/// destroyed instances as null, GameObjects that hold a component list and add themselves to
	/// Engine.objects when built, and components that forward lookups and messages to their
	/// GameObject. MonoBehaviour hands its coroutines to Engine. Cloner rebuilds a hierarchy with
	/// CopyTree, copies serialized fields through Remap so that references inside the copied tree
	/// point at the copies, and then wakes the copy.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject.kept = true;
		}
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool assetRoot, kept;
		bool activeSelfValue = true;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.objects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		internal bool IsAsset { get { return tr.root.gameObject.assetRoot; } }
		/// <summary>In the scene: not destroyed, not an asset.</summary>
		internal bool Live { get { return !destroyed && !IsAsset; } }
		public bool CompareTag(string t) { return tag == t; }

		/// <summary>
		/// Activation here runs only Awake, and deactivation only stops coroutines; OnEnable and
		/// OnDisable are never called, whereas Unity calls them on every change of activity.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			if (value) Engine.AwakeHierarchy(this);
			else Engine.StopInactiveCoroutines();
		}
		internal void SetActiveRaw(bool value) { activeSelfValue = value; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) { return GetComponent(Engine.FindType(type)); }
		public T[] GetComponents<T>() where T : Component { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Engine.Output("AddComponent: no script named " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Cloner.SerializedDefaults(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
			if (c is TextMesh && GetComponent<Renderer>() == null) AddComponent<MeshRenderer>();
			// Only Awake runs on the new component; Unity also calls OnEnable right after Awake.
			if (Live && activeInHierarchy && !Engine.Building) Engine.Awake(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (destroyed || !activeInHierarchy) return;
			bool any = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Engine.Call(c, methodName, value, value != null);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Engine.Output("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active scene object of that name ("a/b" goes down through children).</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (!go.Live || !go.activeInHierarchy || go.name != path[0]) continue;
				if (path.Length == 1) return go;
				Transform t = go.transform.FindChild(string.Join("/", path, 1, path.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(go => go.Live && go.activeInHierarchy && go.tag == tag).ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awakened, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return ReferenceEquals(go, null) ? null : go.transform; } }
		public override string name
		{
			get { return ReferenceEquals(go, null) ? base.name : go.name; }
			set { if (ReferenceEquals(go, null)) base.name = value; else go.name = value; }
		}
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public T GetComponent<T>() where T : Component { return ReferenceEquals(go, null) ? null : go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return ReferenceEquals(go, null) ? null : go.GetComponent(type); }
		public Component GetComponent(string type) { return ReferenceEquals(go, null) ? null : go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return ReferenceEquals(go, null) ? new T[0] : go.GetComponents<T>(); }
		public bool CompareTag(string t) { return go.tag == t; }
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!ReferenceEquals(go, null)) go.SendMessage(methodName, value, options);
		}
		/// <summary>Called on the copy after Instantiate copied the fields.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so changing it calls no OnEnable or OnDisable as Unity's enabled
		/// property does; the loop only reads it to skip Start and the update messages.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public MonoBehaviour() { }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Engine.Output("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, e, methodName);
		}
		/// <summary>Stops only the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.name == methodName) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this) c.done = true;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>Instantiate and the serializer's defaults.</summary>
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields the engine would copy: all of the engine's own component data, and the
		/// scripts' public (or [SerializeField]) fields of serializable kinds.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fs;
			if (serialized.TryGetValue(type, out fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)))
						list.Add(f);
			}
			return serialized[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && OwnType(t);
		}

		/// <summary>A type of the game's (not the base library's).</summary>
		static bool OwnType(Type t) { string a = t.Assembly.GetName().Name; return t.Assembly != typeof(object).Assembly && !a.StartsWith("System") && a != "netstandard"; }

		/// <summary>Public string fields "" and public arrays/lists empty, as the serializer leaves them.</summary>
		internal static void SerializedDefaults(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				if (original is Material) return new Material((Material)original);
				return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (var pair in map)
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				Component to = (Component)pair.Value;
				foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
				to.OnCloned();
			}
			foreach (var pair in map)
				if (pair.Value is Component) Cloner.SerializedDefaults((Component)pair.Value);
			if (copy.activeInHierarchy && !Engine.Building) Engine.AwakeHierarchy(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveRaw(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				if (n is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform child in s.children.ToArray()) if (!child.destroyed) CopyTree(child.gameObject, t, map);
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string) return v;
			Object o = v as Object;
			if (o != null) { Object n; return map.TryGetValue(o, out n) ? n : v; }
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && OwnType(t) && !(v is Delegate))
				return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			return v;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
}
