// Stands in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), Instantiate with its reference remapping, Destroy, and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity's own rules read the [Serializable]/[NonSerialized] flags

namespace UnityEngine
{
	/// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !b;
			if (ReferenceEquals(b, null)) return !a;
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>A GameObject or Component is cloned with its whole hierarchy; any other object is copied.</summary>
		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

		/// <summary>Sends OnDisable and OnDestroy, detaches the object and forgets it.</summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject g) Engine.Destroy(g);
			else if (obj is Component c) Engine.Destroy(c);
			else if (!ReferenceEquals(obj, null)) obj.m_Destroyed = true;
		}
		/// <summary>Destroy is already immediate here.</summary>
		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>Live objects of the type on active GameObjects, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.all)
				if (o is T t && !o.m_Destroyed && (!(o is Component c) || c.gameObject.activeInHierarchy) && (!(o is GameObject g) || g.activeInHierarchy)) list.Add(t);
			return list.ToArray();
		}

		internal virtual Object Copy() { return (Object)MemberwiseClone(); }

		static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// A null original reaches Copy here and fails with a NullReferenceException,
				// unlike Unity, whose Instantiate throws an ArgumentException saying the object to
				// instantiate is null.
				Object copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			clone.name = source.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, false);
			Engine.Refresh(clone);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.m_Active = source.m_Active;
			map[source] = clone;
			foreach (Component c in source.m_Components)
			{
				Component n = c is Transform ? clone.transform : clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				if (n.GetType() != c.GetType()) n = clone.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
				map[c] = n;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t.m_Parent = clone.transform;
				clone.transform.m_Children.Add(t);
			}
			return clone;
		}

		/// <summary>
		/// Copies the serialized fields (public or [SerializeField], of serializable types; every
		/// field of engine types) deep, remapping references to objects inside the clone.
		/// </summary>
		static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (IsEngine(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)))
						f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}
		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string) return value;
			if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || IsEngine(t) && t.IsValueType) return value;
			if (depth >= 10) return null;
			if (value is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (value is IList l && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in l) n.Add(CopyValue(x, map, depth + 1));
				return n;
			}
			object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
			CopyFields(value, copy, map, depth + 1);
			return copy;
		}
		static bool IsEngine(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro"); }
		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngine(t) && t.IsValueType
				|| (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface;
		}
	}

	/// <summary>A node of the scene: a Transform plus components, active or not.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;

		/// <summary>
		/// Any string is accepted as a tag in this stub, so setting it or comparing with an
		/// undefined tag never fails, unlike Unity, which throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.all.Add(this);
			Attach(new Transform());
			foreach (Type t in components) AddComponent(t);
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.Refresh(this);
		}
		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>Adds the [RequireComponent] types first; Awake and OnEnable run at once if active.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types)
					if (t != null && GetComponent(t) == null) AddComponent(t);
			if (typeof(Transform).IsAssignableFrom(type))
				return type.IsInstanceOfType(transform) ? transform : ReplaceTransform((Transform)Activator.CreateInstance(type, true));
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (c is MonoBehaviour b) Engine.Refresh(b);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
		/// <summary>Depth first from this object, skipping inactive objects unless asked.</summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (c is T t) list.Add(t);
			foreach (Transform child in transform.m_Children) child.gameObject.Collect(list, includeInactive);
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.all.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}
		internal Transform ReplaceTransform(Transform t)
		{
			Transform old = transform;
			t.m_GameObject = this;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			t.m_Children.AddRange(old.m_Children);
			foreach (Transform child in t.m_Children) child.m_Parent = t;
			m_Components[0] = t;
			Engine.all[Engine.all.IndexOf(old)] = t;
			return t;
		}
	}

	/// <summary>Something attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	/// <summary>A component that can be switched on and off; scripts get OnEnable/OnDisable.</summary>
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour b) Engine.Refresh(b);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
	}

	/// <summary>A script: receives the engine messages and runs coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken, m_Live, m_Started;

		/// <summary>Runs the first step now; the rest is stepped by the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine: a stack of nested enumerators. Yielding it waits for its end.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Coroutine m_Wait;
		internal int m_Frame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}
	}

	/// <summary>A yield that waits while keepWaiting is true (run as a nested enumerator).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : CustomYieldInstruction
	{
		readonly float m_Until;
		/// <summary>
		/// The end time is fixed when the object is constructed, not when a coroutine yields it. An
		/// instance built early or yielded a second time therefore waits less, or not at all. In
		/// Unity, the wait starts when the instruction is yielded.
		/// </summary>
		public WaitForSeconds(float seconds) { m_Until = Time.time + seconds; }
		public override bool keepWaiting { get { return Time.time < m_Until; } }
	}

	/// <summary>
	/// Only three of Unity's HideFlags values are declared. The hideFlags property only stores what
	/// is set, so no flag changes how an object is shown or saved, unlike in Unity.
	/// </summary>
	public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(params Type[] types) { this.types = types; } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}
