// Stand-in for UnityEngine.Object: Unity's null semantics for destroyed objects, deferred Destroy,
// Instantiate (a serialisation-style clone) and FindObjectOfType.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static implicit operator bool(Object exists) => exists is not null && !exists.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null, yNull = y is null;
            if (xNull && yNull) return true;
            if (yNull) return x.destroyed;
            if (xNull) return y.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other != null && other is not Object) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        internal void ThrowIfDestroyed()
        {
            if (destroyed)
            {
                throw new MissingReferenceException(
                    $"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it.");
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.ScheduleDestroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Cloner.Clone(original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!Engine.IsLive(go)) continue;
                if (go is T self) return self;
                foreach (var c in go.components)
                {
                    if (c is T found && !c.destroyed) return found;
                }
            }
            return null;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
