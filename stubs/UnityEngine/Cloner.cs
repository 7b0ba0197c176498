// Stand-in for the Unity engine's serialization: which fields it keeps, and Instantiate's deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// The fields the engine serializes: public or [SerializeField], not static, not [NonSerialized], of a serializable type.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !IsSerializedType(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        private static bool IsSerializedType(Type t)
        {
            // Every value type passes here, so a field of a custom struct without [Serializable]
            // is copied, unlike Unity, which serializes such a struct only when it is marked
            // [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists recurse here, so a collection of collections such as
            // List<List<int>> counts as serialized, unlike Unity, which does not serialize it.
            if (t.IsArray) return IsSerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Object Clone(Object original)
        {
            // Any original other than a GameObject or a Component fails this cast in the stub,
            // unlike Unity, whose Instantiate also copies other Objects such as a
            // ScriptableObject.
            var root = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var clone = CopyTree(root, null, map);
            clone.name = root.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            }
            if (clone.activeInHierarchy) Engine.PropagateActive(clone, true);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, active = false };
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[from] = to;
            foreach (var component in source.components.Skip(1))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.owner = copy;
                copy.components.Add(added);
                Engine.Register(added);
                if (component is Behaviour b) ((Behaviour)added).enabled = b.enabled;
                map[component] = added;
            }
            foreach (var child in from.children) CopyTree(child.gameObject, to, map);
            copy.active = source.activeSelf;
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }
}
