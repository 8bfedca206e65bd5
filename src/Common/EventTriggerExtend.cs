using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace EvlaLio
{
    public static class EventTriggerExtend
    {
        /// <summary>
        /// Adds an entry for the event type to the object's EventTrigger, adding the EventTrigger
        /// component when there is none.
        /// </summary>
        public static void AddListener(this Component component, EventTriggerType type, UnityAction<BaseEventData> action)
        {
            var trigger = component.GetComponent<EventTrigger>();
            if (!trigger)
            {
                trigger = component.gameObject.AddComponent<EventTrigger>();
            }

            var entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }
    }
}
