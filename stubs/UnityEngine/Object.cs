// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Only the one-type constructor exists here, so the other two slots stay null, whereas
		/// Unity also has constructors that take two or three required types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	/// <summary>Base of every engine object. A destroyed object compares equal to null and converts to false.</summary>
	public class Object
	{
		static int s_NextId;
		internal static readonly List<Object> s_Live = new List<Object>();
		internal bool m_Destroyed;
		internal bool m_DontDestroy;
		int m_Id;
		string m_Name;

		// Scene objects (GameObjects and components) are listed for Find*; destroyed ones leave the list at the end of the frame.
		public Object() { m_Id = ++s_NextId; if (this is GameObject || this is Component) s_Live.Add(this); }

		public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && m_Destroyed); }
		public override int GetHashCode() { return m_Id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// The allowDestroyingAssets flag is ignored, so a registered prefab is destroyed like
			// a scene object, whereas Unity refuses to destroy an asset without the flag and logs
			// an error.
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_Destroyed = true; }
		internal static void CompactLive() { s_Live.RemoveAll(o => o.m_Destroyed); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null) go = c.gameObject;
			// A child object or its component marks its whole root as kept across loads, whereas
			// Unity logs a warning for a non-root object and only applies DontDestroyOnLoad to
			// root objects.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
			else target.m_DontDestroy = true;
		}

		// ---- finding ----
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> res = new List<Object>();
			foreach (Object o in s_Live.ToArray())
			{
				if (o.m_Destroyed || !type.IsInstanceOfType(o)) continue;
				GameObject go = o as GameObject;
				Component c = o as Component;
				if (c != null) go = c.gameObject;
				if (go != null && !go.activeInHierarchy) continue;
				res.Add(o);
			}
			return res.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] res = new T[all.Length];
			for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
			return res;
		}

		// ---- instantiation ----
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, false, position, rotation, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		/// <summary>
		/// A non-GameObject object is copied member by member, so fields holding arrays, lists or
		/// other references share their contents with the original, while Unity's Instantiate
		/// copies the serialized data.
		/// </summary>
		internal virtual Object CloneAsset() { return ShallowCopy(); }
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.RegisterCopy(); return o; }
		void RegisterCopy() { m_Id = ++s_NextId; m_Destroyed = false; m_DontDestroy = false; }
	}

	/// <summary>Copies objects the way Instantiate does: the hierarchy, its components and their serialized fields
	/// (public or [SerializeField], not [NonSerialized]); references into the copied hierarchy are remapped,
	/// lists and arrays are copied.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3 pos, Quaternion rot, bool setPose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null) srcGo = srcComp.gameObject;
			if (srcGo == null) return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);

			Transform t = copy.transform;
			Transform st = srcGo.transform;
			if (setPose)
			{
				t.SetParentRaw(parent);
				t.position = pos;
				t.rotation = rot;
			}
			else if (parent != null && worldStays)
			{
				t.SetParentRaw(parent);
				t.position = st.position; t.rotation = st.rotation;
			}
			else
			{
				t.SetParentRaw(parent);
			}
			copy.RefreshActive();
			return srcComp != null ? map[srcComp] : copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)CreateInstance(c.GetType());
				Behaviour b = nc as Behaviour;
				if (b != null) b.m_Enabled = ((Behaviour)c).m_Enabled;
				go.AttachRaw(nc);
				map[c] = nc;
			}
			for (int i = 0; i < st.childCount; i++)
			{
				GameObject child = CopyTree(st.GetChild(i).gameObject, map);
				child.transform.SetParentRaw(t);
			}
			return go;
		}

		internal static object CreateInstance(Type t)
		{
			return Activator.CreateInstance(t, true);
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Engine components copy all their state; script fields copy as the engine serializes them: public or
		// [SerializeField] fields (auto-property backing fields too), not [NonSerialized], of a serializable type.
		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine)
					{
						if (f.IsNotSerialized || !Serializable(f.FieldType)) continue;
						// Every auto-property backing field is copied here, private or not, while
						// Unity serializes such a field only when it carries [field:
						// SerializeField].
						if (!f.IsPublic && !f.Name.EndsWith("k__BackingField") && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
					}
					f.SetValue(dst, Remap(f.GetValue(src), map, 0));
				}
			}
		}

		// As the engine's serializer does for a new component: serialized arrays and lists are empty, not null.
		internal static void InitSerializedCollections(Object c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null || !Serializable(f.FieldType)) continue;
					if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType) f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
		}

		static bool Serializable(Type t)
		{
			// Any struct counts as serializable here, with or without [Serializable], while Unity
			// serializes a custom struct only when it is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable;
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : v; }
			Type vt = v.GetType();
			// Past seven levels of nesting, the value is returned as is, so the clone shares it
			// with the original instead of getting its own copy.
			if (vt.IsPrimitive || vt.IsEnum || v is string || depth > 7) return v;
			Array arr = v as Array;
			if (arr != null)
			{
				Array na = (Array)arr.Clone();
				if (arr.Rank == 1 && !vt.GetElementType().IsPrimitive)
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) nl.Add(Remap(e, map, depth + 1));
				return nl;
			}
			if (vt.IsClass && vt.IsSerializable && !vt.IsGenericType)
			{
				// a plain serializable class is copied by value, as the engine does
				object copy = s_MemberwiseClone.Invoke(v, null);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
							f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_LiveActive;   // activeInHierarchy as last applied to the components
		internal bool m_Asset;        // a registered resource (prefab): outside the scene, never active
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool live)
		{
			this.name = name;
			m_Transform = new Transform();
			AttachRaw(m_Transform);
			if (live) RefreshActive();
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		string m_Tag = "Untagged";
		/// <summary>
		/// Any string is accepted as a tag, and null becomes "Untagged", whereas Unity throws for a
		/// tag that is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf || m_Asset) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			RefreshActive();
		}

		internal void MakeAsset()
		{
			GameObject root = m_Transform.root.gameObject;
			root.m_Asset = true;
			root.m_DontDestroy = true;
			root.RefreshActive();
		}

		internal void AttachRaw(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		/// <summary>Brings the components of this object and its children in line with activeInHierarchy:
		/// Awake (once) and OnEnable on activation, OnDisable (and coroutines stopped) on deactivation.</summary>
		internal void RefreshActive()
		{
			if (m_Destroyed) return;
			bool now = activeInHierarchy;
			if (now != m_LiveActive)
			{
				m_LiveActive = now;
				foreach (Component c in m_Components.ToArray())
				{
					if (c.m_Destroyed || c.m_GameObject != this) continue;
					if (now) c.Activate(); else c.Deactivate();
					if (m_LiveActive != now || m_Destroyed) return;   // changed again by a message
				}
			}
			foreach (Transform ch in m_Transform.ChildList())
				ch.gameObject.RefreshActive();
		}

		// ---- components ----
		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) return null;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			if (componentType == typeof(Transform)) return m_Transform;
			Component c = (Component)Cloner.CreateInstance(componentType);
			Cloner.InitSerializedCollections(c);
			AttachRaw(c);
			if (m_LiveActive) c.Activate();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> res = new List<Component>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
			return res.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> res = new List<Component>();
			CollectChildren(this, type, includeInactive, res);
			return res.ToArray();
		}
		static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> res)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (Transform ch in go.m_Transform.ChildList()) CollectChildren(ch.gameObject, type, includeInactive, res);
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component GetComponentInParent(Type type)
		{
			Component[] all = GetComponentsInParent(type, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> res = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
			}
			return res.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		internal static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (Messages.Invoke(mb, methodName, value)) found = true;
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// The options argument only passes on to the children, and no error is ever logged
			// when nothing in the hierarchy receives the message, whereas Unity logs one under
			// RequireReceiver.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform ch in m_Transform.ChildList()) ch.gameObject.BroadcastMessage(methodName, parameter, options);
		}
		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool path = name.IndexOf('/') >= 0;
			foreach (Object o in s_Live.ToArray())
			{
				GameObject go = o as GameObject;
				if (go == null || go.m_Destroyed || !go.activeInHierarchy) continue;
				if (!path) { if (go.name == name) return go; continue; }
				string p = name.StartsWith("/") ? name.Substring(1) : name;
				if (name.StartsWith("/") && go.transform.parent != null) continue;
				int slash = p.IndexOf('/');
				string head = slash < 0 ? p : p.Substring(0, slash);
				if (go.name != head) continue;
				if (slash < 0) return go;
				Transform t = go.transform.Find(p.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// A tag that is not defined simply matches nothing and gives an empty array here, unlike
		/// Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> res = new List<GameObject>();
			foreach (Object o in s_Live.ToArray())
			{
				GameObject go = o as GameObject;
				if (go != null && !go.m_Destroyed && go.activeInHierarchy && go.m_Tag == tag) res.Add(go);
			}
			return res.ToArray();
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			// children first, as the engine tears down the hierarchy
			foreach (Transform ch in m_Transform.ChildList()) ch.gameObject.DestroyNow();
			bool wasLive = m_LiveActive;
			m_LiveActive = false;
			foreach (Component c in m_Components.ToArray())
				if (!c.m_Destroyed && wasLive) c.Deactivate();
			foreach (Component c in m_Components.ToArray())
				if (!c.m_Destroyed) c.DestroyComponent();
			m_Transform.SetParentRaw(null);
			base.DestroyNow();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return m_GameObject.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		internal virtual void Activate() { m_Awoken = true; }
		internal virtual void Deactivate() { }
		internal virtual void DestroyComponent()
		{
			if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
			base.DestroyNow();
		}
		internal override void DestroyNow()
		{
			// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
			// destroy a Transform component and logs an error instead.
			if (this is Transform) { if (m_GameObject != null) m_GameObject.DestroyNow(); return; }
			if (m_GameObject != null && m_GameObject.m_LiveActive) Deactivate();
			DestroyComponent();
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EnabledLive;   // OnEnable called, OnDisable not yet

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || m_GameObject == null || !m_GameObject.m_LiveActive || !m_Awoken) return;
				if (value) GoLive(); else GoDead();
			}
		}
		public bool isActiveAndEnabled { get { return m_EnabledLive; } }

		internal override void Activate()
		{
			bool first = !m_Awoken;
			m_Awoken = true;
			if (first) OnAwake();
			if (m_Destroyed || m_GameObject == null || !m_GameObject.m_LiveActive) return;
			if (m_Enabled) GoLive();
		}
		internal override void Deactivate()
		{
			if (m_EnabledLive) GoDead();
			OnHierarchyDeactivated();
		}
		internal virtual void OnAwake() { }
		internal virtual void OnHierarchyDeactivated() { }
		internal virtual void GoLive() { m_EnabledLive = true; }
		internal virtual void GoDead() { m_EnabledLive = false; }
	}

	/// <summary>Game scripts. The engine's message methods (Awake, OnEnable, Start, Update, LateUpdate,
	/// OnDisable, OnDestroy, OnApplicationPause/Quit...) are found by name, private ones included.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal bool m_InLoop;

		internal override void OnAwake()
		{
			if (!m_InLoop) { m_InLoop = true; EngineLoop.Register(this); }
			Messages.Invoke(this, "Awake", null);
		}
		internal override void GoLive()
		{
			base.GoLive();
			Messages.Invoke(this, "OnEnable", null);
		}
		internal override void GoDead()
		{
			base.GoDead();
			Messages.Invoke(this, "OnDisable", null);
		}
		internal override void OnHierarchyDeactivated() { EngineLoop.StopCoroutines(this, null); }
		internal override void DestroyComponent()
		{
			EngineLoop.StopCoroutines(this, null);
			EngineLoop.CancelInvokes(this, null);
			bool awoken = m_Awoken;
			base.DestroyComponent();
			if (awoken) Messages.Invoke(this, "OnDestroy", null);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null);
			// On an inactive object this returns null without logging anything, while Unity logs
			// that the coroutine couldn't be started, just as the IEnumerator overload does.
			if (m_GameObject == null || !m_GameObject.activeInHierarchy) return null;
			return EngineLoop.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

		// ---- invokes ----
		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

	}

	/// <summary>Finds and calls the engine's message methods by name (any visibility, base classes too).</summary>
	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			(Type, string, bool) key = (type, name, withArg);
			MethodInfo res;
			if (s_Cache.TryGetValue(key, out res)) return res;
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (withArg ? 1 : 0)) { res = m; break; }
					if (fallback == null && n <= 1) fallback = m;
				}
				if (res != null) break;
			}
			if (res == null) res = fallback;
			s_Cache[key] = res;
			return res;
		}

		/// <summary>Calls the method if the behaviour has it; returns whether it had one. An exception is logged, as the engine does.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name, arg != null);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				object r = m.Invoke(mb, args);
				IEnumerator e = r as IEnumerator;
				if (e != null && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy) EngineLoop.StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex)
			{
				if (EngineLoop.RethrowExceptions) throw new Exception(mb.GetType().Name + "." + name + " failed", ex.InnerException);
				Debug.LogException(ex.InnerException);
			}
			return true;
		}
	}
}
