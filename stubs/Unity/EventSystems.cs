// Stand-in for UnityEngine.EventSystems: UI raycasting against Graphic rects and pointer-event
// delivery to EventTrigger and Button, fed by Input during Engine.Step.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => currentEventSystem = eventSystem;

        public EventSystem currentEventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        internal void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry != null && entry.eventID == id) entry.callback?.Invoke(eventData);
            }
        }
    }

    public class EventSystem
    {
        /// <summary>
        /// A single plain object that always exists; in Unity EventSystem is a component on a scene
        /// object, and current is null when none is active.
        /// </summary>
        private static readonly EventSystem instance = new EventSystem();
        private GameObject pressed;
        private EventTrigger entered;
        private EventTrigger pressHandler;

        public static EventSystem current => instance;

        /// <summary>
        /// Hit tests each live object's rect in reverse hierarchy order, without the Canvas sorting
        /// or CanvasGroup checks that Unity's raycasters apply.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var order = Engine.HierarchyOrder();
            for (int i = order.Count - 1; i >= 0; i--)
            {
                var go = order[i];
                if (!Engine.IsLive(go) || !go.rect.Contains(eventData.position)) continue;
                foreach (var c in go.components)
                {
                    if (c is Graphic g && g.enabledValue && !g.destroyed && g.raycastTarget)
                    {
                        raycastResults.Add(new RaycastResult { gameObject = go });
                        break;
                    }
                }
            }
        }

        internal void Clear()
        {
            pressed = null;
            entered = null;
            pressHandler = null;
        }

        /// <summary>
        /// Acts only on left-button press and release: PointerEnter and PointerExit fire with them
        /// rather than on hover as in Unity, and drag, scroll and selection events are never
        /// raised.
        /// </summary>
        internal void DeliverPointerEvents()
        {
            if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
            var eventData = new PointerEventData(this) { position = Input.mousePosition };
            var hits = new List<RaycastResult>();
            RaycastAll(eventData, hits);
            var hit = hits.Count > 0 ? hits[0].gameObject : null;

            if (Input.GetMouseButtonDown(0))
            {
                pressed = hit;
                entered = pressHandler = hit ? Nearest<EventTrigger>(hit) : null;
                Execute(entered, EventTriggerType.PointerEnter, eventData);
                Execute(pressHandler, EventTriggerType.PointerDown, eventData);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Execute(pressHandler, EventTriggerType.PointerUp, eventData);
                if (hit && ReferenceEquals(hit, pressed))
                {
                    var button = Nearest<Button>(hit);
                    if (button && button.interactable) Run(() => button.onClick.Invoke());
                    Execute(Nearest<EventTrigger>(hit), EventTriggerType.PointerClick, eventData);
                }
                Execute(entered, EventTriggerType.PointerExit, eventData);
                Clear();
            }
        }

        private static T Nearest<T>(GameObject go) where T : Behaviour
        {
            for (Transform t = go.rect; t != null; t = t.parentTransform)
            {
                foreach (var c in t.owner.components)
                {
                    if (c is T found && found.isActiveAndEnabled) return found;
                }
            }
            return null;
        }

        private static void Execute(EventTrigger trigger, EventTriggerType id, BaseEventData eventData)
        {
            if (trigger && trigger.isActiveAndEnabled) Run(() => trigger.Execute(id, eventData));
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
