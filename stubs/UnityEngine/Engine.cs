// Stands in for the Unity engine's player loop: the host calls Engine.Step once per frame. It sends
// the script messages by reflection (never one named Reset), steps coroutines and ticks DOTween.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Object> all = new List<Object>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Exceptions thrown by messages, coroutines and pointer handlers (logged, as the player does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>
		/// One frame: Time, Start, Update, coroutines, DOTween, LateUpdate, finished particle
		/// systems (OnParticleSystemStopped), then OnRenderImage on camera objects.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.m_Live && !b.m_Started)
				{
					b.m_Started = true;
					if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
				}
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_Live && b.m_Started) Send(b, "Update");
			foreach (Coroutine c in coroutines.ToArray()) if (c.m_Frame != Time.frameCount) Advance(c);
			coroutines.RemoveAll(c => c.m_Done);
			DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_Live && b.m_Started) Send(b, "LateUpdate");
			foreach (Object o in all.ToArray())
				if (o is ParticleSystem p && p.isPlaying && p.gameObject.activeInHierarchy && (p.m_Time += Time.deltaTime) >= p.main.duration)
				{
					p.Stop();
					foreach (MonoBehaviour b in p.GetComponents<MonoBehaviour>()) if (b.m_Live) Send(b, "OnParticleSystemStopped");
				}
			foreach (Object o in all.ToArray())
				if (o is Camera camera && camera.isActiveAndEnabled)
				{
					RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24);
					foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>()) if (b.m_Live) Send(b, "OnRenderImage", source, camera.targetTexture);
				}
			Input.EndFrame();
		}

		/// <summary>Forgets every object, coroutine, tween and loaded resource; resets Time and Input.</summary>
		public static void Clear()
		{
			all.Clear();
			behaviours.Clear();
			coroutines.Clear();
			exceptions.Clear();
			DG.Tweening.DOTween.Clear();
			Resources.Clear();
			Time.Reset();
			Input.Reset();
		}

		/// <summary>Brings every script under the object in line with its activity: Awake, OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
			foreach (Transform child in g.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.m_Destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
				active = b.gameObject.activeInHierarchy;
			}
			bool live = active && b.enabled && !b.m_Destroyed;
			if (live == b.m_Live) return;
			b.m_Live = live;
			if (live)
			{
				Send(b, "OnEnable");
				return;
			}
			if (!active) StopCoroutines(b);
			Send(b, "OnDisable");
		}

		internal static void Destroy(GameObject g)
		{
			if (g.m_Destroyed) return;
			g.m_Active = false;
			Refresh(g);
			foreach (Component c in g.GetComponentsInChildren<Component>(true))
			{
				if (c is MonoBehaviour b && b.m_Awoken) Send(b, "OnDestroy");
				c.m_Destroyed = c.gameObject.m_Destroyed = true;
			}
			Transform t = g.transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			t.m_Parent = null;
			Forget();
		}
		internal static void Destroy(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
				return;
			}
			c.m_Destroyed = true;
			if (c is MonoBehaviour b)
			{
				StopCoroutines(b);
				if (b.m_Live) Send(b, "OnDisable");
				b.m_Live = false;
				if (b.m_Awoken) Send(b, "OnDestroy");
			}
			c.gameObject.m_Components.Remove(c);
			Forget();
		}
		static void Forget()
		{
			all.RemoveAll(o => o.m_Destroyed);
			behaviours.RemoveAll(o => o.m_Destroyed);
		}

		/// <summary>
		/// Calls the message on the most derived type that declares it with that many parameters
		/// (any access). Exceptions are logged and the frame goes on.
		/// </summary>
		internal static object Send(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length == args.Length && !m.IsAbstract && !m.IsGenericMethod) method = m;
				messages[(type, message)] = method;
			}
			try
			{
				return method?.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>Runs the coroutine until its next yield; a yielded IEnumerator runs nested, a Coroutine is awaited.</summary>
		internal static void Advance(Coroutine c)
		{
			c.m_Frame = Time.frameCount;
			if (c.m_Wait != null && !c.m_Wait.m_Done) return;
			c.m_Wait = null;
			while (!c.m_Done)
			{
				IEnumerator e = c.m_Stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception x)
				{
					Debug.LogException(x);
					c.m_Done = true;
					return;
				}
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					c.m_Done = c.m_Stack.Count == 0;
				}
				else if (e.Current is IEnumerator nested) c.m_Stack.Push(nested);
				else
				{
					c.m_Wait = e.Current as Coroutine;
					return;
				}
			}
		}
		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines) if (c.m_Owner == b) c.m_Done = true;
		}
	}
}
