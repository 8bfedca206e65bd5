// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners are kept; unlike Unity, no persistent listeners set in the
        /// Inspector exist or get invoked.
        /// </summary>
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        protected void AddCall(Delegate call)
        {
            if (call != null) calls.Add(call);
        }

        protected void RemoveCall(Delegate call) => calls.RemoveAll(c => c.Equals(call));

        internal UnityEventBase CopyWith(Func<Delegate, Delegate> rebind)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in calls) copy.calls.Add(rebind(call));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
