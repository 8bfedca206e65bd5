/*
 * Forwards Unity lifecycle, physics and pointer callbacks to UnityEvents set up in the inspector.
 * Each callback passes its own TriggerType to TriggerEvents, which walks the serialized events
 * list and invokes every entry of that type. Awake registers the five pointer callbacks through
 * AddListener before firing OnAwake. Update fires OnClickAnyWhere on touch or left-mouse release,
 * and then OnUpdata on every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace EvlaLio
{
    public class QuickEventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Each value is matched by equality against SimpleEvent.type, and each is raised only by
        /// the callback of the same name.
        /// </summary>
        public enum TriggerType
        {
            OnAwake,
            OnStart,
            OnUpdata,
            OnEnable,
            OnDisable,
            OnDestroy,

            //TriggerCollider
            OnTriggerEnter,
            OnTriggerExit,
            OnTriggerStay,
            //UnityCollider
            OnCollisionEnter,
            OnCollisionExit,
            OnCollisionStay,
            //EventButton
            OnPointerClick,
            OnPointerDown,
            OnPointerUp,
            OnPointerEnter,
            OnPointerExit,
            //AnyClick
            OnClickAnyWhere,
        }

        /// <summary>
        /// Serializable so the events list can be edited in the inspector. Each entry pairs one
        /// TriggerType with the UnityEvent it raises.
        /// </summary>
        [System.Serializable]
        public class SimpleEvent
        {
            public TriggerType type;
            public UnityEvent evt_onTriggered;

            /// <summary>
            /// Invokes the event no matter what type is set, and skips a null event.
            /// </summary>
            public void TestInvoke()
            {
                evt_onTriggered?.Invoke();
            }
        }

        public System.Collections.Generic.List<SimpleEvent> events;


        private void Awake()
        {
            // The event data argument x is ignored, so each handler sees only that the pointer
            // event happened.
            this.AddListener(EventTriggerType.PointerClick, x => OnPointerClick());
            this.AddListener(EventTriggerType.PointerDown, x => OnPointerDown());
            this.AddListener(EventTriggerType.PointerUp, x => OnPointerUp());
            this.AddListener(EventTriggerType.PointerEnter, x => OnPointerEnter());
            this.AddListener(EventTriggerType.PointerExit, x => OnPointerExit());
            TriggerEvents(TriggerType.OnAwake);

        }
        void Start()
        {
            TriggerEvents(TriggerType.OnStart);
        }
        private void Update()
        {
            // touchCount > 0 is true on every frame a touch is held, while GetMouseButtonUp is
            // true only on the release frame. A finger held for 30 frames therefore fires
            // OnClickAnyWhere 30 times, but a mouse click fires it once.
            if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
            {
                TriggerEvents(TriggerType.OnClickAnyWhere);
            }

            // Runs every frame, after any OnClickAnyWhere entries for the same frame.
            TriggerEvents(TriggerType.OnUpdata);
        }
        private void TriggerEvents(TriggerType type = TriggerType.OnEnable)
        {
            // Entries fire in list order. Several entries with the same type each fire once per
            // call, and entries of other types are skipped.
            foreach (var e in events)
            {
                if (e.type == type)
                {
                    e.evt_onTriggered.Invoke();
                }
            }
        }
        private void OnEnable()
        {
            TriggerEvents(TriggerType.OnEnable);
        }
        private void OnDisable()
        {
            TriggerEvents(TriggerType.OnDisable);
        }
        private void OnDestroy()
        {
            TriggerEvents(TriggerType.OnDestroy);
        }
        /// <summary>
        /// The Collider and Collision arguments are ignored in these callbacks, so contact with any
        /// object raises the same events.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            TriggerEvents(TriggerType.OnTriggerEnter);
        }
        private void OnTriggerExit(Collider other)
        {
            TriggerEvents(TriggerType.OnTriggerExit);
        }
        private void OnTriggerStay(Collider other)
        {
            TriggerEvents(TriggerType.OnTriggerStay);
        }
        private void OnCollisionEnter(Collision collision)
        {
            TriggerEvents(TriggerType.OnCollisionEnter);
        }
        private void OnCollisionExit(Collision collision)
        {
            TriggerEvents(TriggerType.OnCollisionExit);
        }
        private void OnCollisionStay(Collision collision)
        {
            TriggerEvents(TriggerType.OnCollisionStay);
        }
        private void OnPointerClick()
        {
            TriggerEvents(TriggerType.OnPointerClick);
        }
        private void OnPointerDown()
        {
            TriggerEvents(TriggerType.OnPointerDown);
        }
        private void OnPointerUp()
        {
            TriggerEvents(TriggerType.OnPointerUp);
        }
        private void OnPointerEnter()
        {
            TriggerEvents(TriggerType.OnPointerEnter);
        }
        private void OnPointerExit()
        {
            TriggerEvents(TriggerType.OnPointerExit);
        }

        private void OnClickAnyWhere()
        {

        }
    }

}
