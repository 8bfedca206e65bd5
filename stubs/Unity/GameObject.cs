// Stand-in for UnityEngine's GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. UI-only stand-in: every GameObject's transform is a RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rect;
        internal bool activeSelfValue = true;
        internal bool isPrefabRoot;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            rect = new RectTransform();
            Attach(rect);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return rect;
            }
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy =>
            activeSelfValue && (rect.parentTransform == null || rect.parentTransform.owner.activeInHierarchy);

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (activeSelfValue == value) return;
            bool wasLive = Engine.IsLive(this);
            activeSelfValue = value;
            Engine.OnLiveChanged(this, wasLive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (typeof(Transform).IsAssignableFrom(componentType)) return rect;
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Cloner.FillDefaults(component);
            if (Engine.IsLive(this)) Engine.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            ThrowIfDestroyed();
            foreach (var c in components)
            {
                if (c is T found) return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            ThrowIfDestroyed();
            return FindInChildren<T>(this, includeInactive);
        }

        private static T FindInChildren<T>(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return default;
            foreach (var c in go.components)
            {
                if (c is T found) return found;
            }
            foreach (var child in go.rect.children)
            {
                var found = FindInChildren<T>(child.owner, includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            ThrowIfDestroyed();
            for (Transform t = rect; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.owner.activeInHierarchy) continue;
                foreach (var c in t.owner.components)
                {
                    if (c is T found) return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awakened;
        internal bool started;

        public GameObject gameObject
        {
            get
            {
                ThrowIfDestroyed();
                return owner;
            }
        }

        public Transform transform => gameObject.rect;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool enabledCalled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Engine.OnEnabledChanged(this);
            }
        }

        /// <summary>
        /// Internal here; Unity exposes isActiveAndEnabled publicly.
        /// </summary>
        internal bool isActiveAndEnabled => !destroyed && enabledValue && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// World position is the sum of local positions up the chain, so localScale has no effect
        /// on it, unlike Unity, which applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            ThrowIfDestroyed();
            if (ReferenceEquals(parent, parentTransform)) return;
            for (var t = parent; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform cannot be parented under itself.");
            }
            bool wasLive = Engine.IsLive(owner);
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.OnLiveChanged(owner, wasLive);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Treated as the x and y of localPosition; in Unity it is measured from the anchor
        /// reference point, which this stub does not model.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The hit rect comes from position, pivot and sizeDelta alone; in Unity the rect size also
        /// depends on anchors and parent size, and scale changes the hit area.
        /// </summary>
        internal bool Contains(Vector2 point)
        {
            var p = position;
            float left = p.x - pivot.x * sizeDelta.x, bottom = p.y - pivot.y * sizeDelta.y;
            return point.x >= left && point.x <= left + sizeDelta.x && point.y >= bottom && point.y <= bottom + sizeDelta.y;
        }
    }
}
