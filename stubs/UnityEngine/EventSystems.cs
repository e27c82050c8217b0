// Stands in for the Unity engine's UnityEngine.EventSystems: the pointer handler interfaces, and
// ExecuteEvents, through which the host delivers a press, release or tap to a GameObject.
using System;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
	}

	/// <summary>
	/// Calls the handlers on the enabled components of an active GameObject; if it has none, on
	/// the nearest parent that has some (as a press on a child graphic reaches its button).
	/// Returns whether a handler was found.
	/// </summary>
	public static class ExecuteEvents
	{
		public static bool PointerDown(GameObject target, PointerEventData eventData = null) { return Execute<IPointerDownHandler>(target, eventData, (h, d) => h.OnPointerDown(d)); }
		public static bool PointerUp(GameObject target, PointerEventData eventData = null) { return Execute<IPointerUpHandler>(target, eventData, (h, d) => h.OnPointerUp(d)); }
		public static bool PointerClick(GameObject target, PointerEventData eventData = null) { return Execute<IPointerClickHandler>(target, eventData, (h, d) => h.OnPointerClick(d)); }

		static bool Execute<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> call)
		{
			if (!target.activeInHierarchy) return false;
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				Component[] handlers = Array.FindAll(t.GetComponents<Component>(), c => c is T && (!(c is Behaviour b) || b.enabled));
				if (handlers.Length == 0) continue;
				foreach (Component c in handlers)
				{
					try
					{
						call((T)(object)c, eventData ?? new PointerEventData());
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				return true;
			}
			return false;
		}
	}
}
