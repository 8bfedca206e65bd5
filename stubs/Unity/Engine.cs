// Stand-in for the Unity player loop, with the harness API that drives it (Engine), Time and
// Input. Lifecycle messages are found by name via reflection and called as Unity calls them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameDeltaTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double now;
        private static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly object waitGate = new object();
        private static readonly List<(double due, Action continuation)> timedWaits = new List<(double, Action)>();
        private static List<Action> endOfFrameWaits = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static FrameLoopContext context = new FrameLoopContext();
        private static bool loading;

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            lock (waitGate)
            {
                timedWaits.Clear();
                endOfFrameWaits = new List<Action>();
            }
            DOTween.Clear();
            Input.Clear();
            EventSystem.current.Clear();
            now = 0;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            loading = false;
            context = new FrameLoopContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.ToArray())
            {
                if (!IsLive(go)) continue;
                foreach (var c in go.components.ToArray()) Wake(c);
            }
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefabRoot = true };

        /// <summary>
        /// Runs one frame of fixed length; unlike Unity, it sends only Update, never FixedUpdate or
        /// LateUpdate, and renders nothing, so end-of-frame waits resume right after timed waits.
        /// </summary>
        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            // Every frame gets the same deltaTime, frameDeltaTime, whereas Unity measures the real
            // time elapsed between frames.
            Time.deltaTime = frameDeltaTime;
            now += frameDeltaTime;
            Time.frameCount++;
            EventSystem.current.DeliverPointerEvents();
            RunStarts();
            RunUpdates();
            DOTween.Advance(frameDeltaTime);
            RunTimedWaits();
            RunEndOfFrameWaits();
            context.RunPosted();
            ProcessDestroys();
            Input.EndFrame();
        }

        public static bool Busy
        {
            get
            {
                lock (waitGate)
                {
                    if (timedWaits.Count > 0 || endOfFrameWaits.Count > 0) return true;
                }
                return DOTween.HasActiveTweens || context.HasWork;
            }
        }

        public static void Tap(Vector2 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.buttonDown = true;
            Step();
            Input.buttonUp = true;
            Step();
        }

        internal static bool IsLive(GameObject go)
        {
            if (go.destroyed || !go.activeSelfValue) return false;
            Transform t = go.rect;
            while (t.parentTransform != null)
            {
                t = t.parentTransform;
                if (!t.owner.activeSelfValue) return false;
            }
            return !t.owner.isPrefabRoot;
        }

        internal static void Wake(Component c)
        {
            if (loading || c.destroyed) return;
            if (!c.awakened)
            {
                c.awakened = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabledValue && !b.enabledCalled && !b.destroyed && IsLive(b.owner))
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
                if (!b.started) pendingStarts.Add(b);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (loading) return;
            foreach (var o in Subtree(go))
            {
                if (!IsLive(o)) continue;
                foreach (var c in o.components.ToArray()) Wake(c);
            }
        }

        internal static void OnLiveChanged(GameObject go, bool wasLive)
        {
            bool live = IsLive(go);
            if (!wasLive && live)
            {
                ActivateTree(go);
            }
            else if (wasLive && !live)
            {
                foreach (var o in Subtree(go))
                {
                    foreach (var c in o.components.ToArray()) Disable(c);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awakened) return;
            if (!b.enabledValue) Disable(b);
            else if (IsLive(b.owner)) Wake(b);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            foreach (var pending in pendingDestroys)
            {
                if (ReferenceEquals(pending, obj)) return;
            }
            pendingDestroys.Add(obj);
        }

        internal static void AddTimedWait(float seconds, Action continuation)
        {
            lock (waitGate) timedWaits.Add((now + seconds, continuation));
        }

        internal static void AddEndOfFrameWait(Action continuation)
        {
            lock (waitGate) endOfFrameWaits.Add(continuation);
        }

        internal static List<GameObject> HierarchyOrder()
        {
            var order = new List<GameObject>();
            foreach (var go in objects)
            {
                if (go.rect.parentTransform == null) order.AddRange(Subtree(go));
            }
            return order;
        }

        private static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                list.Add(go);
                foreach (var child in go.rect.children) Walk(child.owner);
            }
            Walk(root);
            return list;
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        private static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var b in batch)
                {
                    if (b.destroyed || !b.enabledCalled || b.started) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void RunUpdates()
        {
            foreach (var go in objects.ToArray())
            {
                if (!IsLive(go)) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.enabledCalled && m.started && !m.destroyed) Send(m, "Update");
                }
            }
        }

        private static void RunTimedWaits()
        {
            var due = new List<(double due, Action continuation)>();
            lock (waitGate)
            {
                foreach (var wait in timedWaits)
                {
                    if (wait.due <= now + 1e-6) due.Add(wait);
                }
                timedWaits.RemoveAll(w => w.due <= now + 1e-6);
            }
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var wait in due) Run(wait.continuation);
        }

        private static void RunEndOfFrameWaits()
        {
            List<Action> batch;
            lock (waitGate)
            {
                batch = endOfFrameWaits;
                endOfFrameWaits = new List<Action>();
            }
            foreach (var continuation in batch) Run(continuation);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                var batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var obj in batch)
                {
                    if (obj.destroyed) continue;
                    switch (obj)
                    {
                        case GameObject go:
                            DestroyGameObject(go);
                            break;
                        case Transform t:
                            Debug.LogError($"Can't destroy Transform component of '{t.owner.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                            break;
                        case Component c:
                            Disable(c);
                            if (c.awakened) Send(c, "OnDestroy");
                            c.destroyed = true;
                            c.owner.components.Remove(c);
                            break;
                        default:
                            obj.destroyed = true;
                            break;
                    }
                }
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (var o in Subtree(go))
            {
                foreach (var c in o.components.ToArray()) Disable(c);
            }
            foreach (var o in Subtree(go))
            {
                foreach (var c in o.components.ToArray())
                {
                    if (c.awakened && !c.destroyed) Send(c, "OnDestroy");
                }
            }
            foreach (var o in Subtree(go))
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            go.rect.parentTransform?.children.Remove(go.rect);
            go.rect.parentTransform = null;
        }

        /// <summary>
        /// Messages are found by name among parameterless methods; a Start or other message
        /// declared to return IEnumerator is not run as a coroutine as Unity would, so its body
        /// never executes here.
        /// </summary>
        private static void Send(Component c, string message)
        {
            if (c is not MonoBehaviour) return;
            var method = FindMessage(c.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out var cached)) return cached;
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
            }
            return messages[(type, message)] = found;
        }

        private static void Run(Action continuation)
        {
            try
            {
                continuation();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool buttonDown;
        internal static bool buttonUp;

        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reports the active touches.
        /// </summary>
        public static int touchCount => 0;
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is simulated; other buttons always read false here, while Unity reports
        /// them too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;

        internal static void EndFrame()
        {
            buttonDown = false;
            buttonUp = false;
        }

        internal static void Clear()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}
