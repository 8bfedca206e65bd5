// Stand-in for Unity's serialisation as Instantiate and component creation use it: which fields
// are serialised, how a clone copies them, and the non-null defaults deserialisation leaves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 7;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent)
        {
            var sourceRoot = original as GameObject ?? (original as Component)?.owner;
            if (sourceRoot == null)
            {
                var asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component source, Component copy)>();
            var root = CloneTree(sourceRoot, map, pairs);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var (source, copy) in pairs)
            {
                CopyFields(source, copy, FieldsOf(source.GetType()), map, 0);
                FillDefaults(copy);
            }
            if (parent != null)
            {
                root.rect.parentTransform = parent;
                parent.children.Add(root.rect);
            }
            if (Engine.IsLive(root)) Engine.ActivateTree(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { activeSelfValue = source.activeSelfValue };
            map[source] = go;
            map[source.rect] = go.rect;
            go.rect.localPosition = source.rect.localPosition;
            go.rect.localScale = source.rect.localScale;
            go.rect.pivot = source.rect.pivot;
            go.rect.sizeDelta = source.rect.sizeDelta;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.rect.children)
            {
                var childCopy = CloneTree(child.owner, map, pairs);
                childCopy.rect.parentTransform = go.rect;
                go.rect.children.Add(childCopy.rect);
            }
            return go;
        }

        internal static void FillDefaults(Component component) => FillFields(component, FieldsOf(component.GetType()), 0);

        private static void CopyFields(object source, object target, FieldInfo[] fields, Dictionary<object, object> map, int depth)
        {
            foreach (var f in fields)
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case UnityEventBase evt:
                    return evt.CopyWith(d => Rebind(d, map));
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                var element = type.GetElementType();
                var array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
                return array;
            }
            if (IsList(type))
            {
                var element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, element, map, depth));
                return list;
            }
            if (IsSerializableClass(type))
            {
                if (depth >= MaxDepth) return null;
                var instance = Create(type);
                CopyFields(value, instance, FieldsOf(type), map, depth + 1);
                return instance;
            }
            return value;
        }

        private static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            var calls = d.GetInvocationList();
            if (calls.Length > 1)
            {
                Delegate combined = null;
                foreach (var call in calls) combined = Delegate.Combine(combined, Rebind(call, map));
                return combined;
            }
            return d.Target is Object target && map.TryGetValue(target, out var copy)
                ? Delegate.CreateDelegate(d.GetType(), copy, d.Method)
                : d;
        }

        private static void FillFields(object obj, FieldInfo[] fields, int depth)
        {
            foreach (var f in fields)
            {
                var value = f.GetValue(obj);
                if (value == null)
                {
                    value = CreateDefault(f.FieldType, depth);
                    if (value == null) continue;
                    f.SetValue(obj, value);
                }
                FillValue(value, f.FieldType, depth);
            }
        }

        private static void FillValue(object value, Type type, int depth)
        {
            if (depth >= MaxDepth) return;
            if (IsSerializableClass(type))
            {
                FillFields(value, FieldsOf(type), depth + 1);
                return;
            }
            var element = type.IsArray ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null;
            if (element == null || !IsSerializableClass(element)) return;
            var list = (IList)value;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null) list[i] = Create(element);
                FillFields(list[i], FieldsOf(element), depth + 1);
            }
        }

        private static object CreateDefault(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (IsList(type) || typeof(UnityEventBase).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            if (IsSerializableClass(type) && depth < MaxDepth) return Create(type);
            return null;
        }

        private static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var fields = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                     && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Declared))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (IsSerializableType(f.FieldType, true)) fields.Add(f);
                    }
                }
                return fieldCache[type] = fields.ToArray();
            }
        }

        private static bool IsSerializableType(Type type, bool allowCollections)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type)) return true;
            if (type.IsArray) return allowCollections && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            if (IsList(type)) return allowCollections && IsSerializableType(type.GetGenericArguments()[0], false);
            if (IsSystemType(type)) return false;
            if (type.IsValueType) return type.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && !IsSystemType(type)
                   && type.IsDefined(typeof(SerializableAttribute), false)
                   && !typeof(Object).IsAssignableFrom(type) && !typeof(UnityEventBase).IsAssignableFrom(type)
                   && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSystemType(Type type) => type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System."));
    }
}
