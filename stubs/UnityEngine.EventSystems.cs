// Stand-in for Unity's event system (UnityEngine.EventSystems). The UI is not drawn, so a raycast
// into it finds nothing; the host runs an EventTrigger's entries when the pointer goes down or up.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; internal set; }

		void OnEnable()
		{
			current = this;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult { }

	public enum EventTriggerType
	{
		PointerDown,
		PointerUp,
	}

	/// <summary>Calls each entry's callback when the pointer event of its eventID reaches the object.</summary>
	public class EventTrigger : MonoBehaviour
	{
		public class Entry
		{
			public EventTriggerType eventID;
			public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}
