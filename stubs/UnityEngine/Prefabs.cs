// Stand-in for the engine's prefabs and missing art: blank objects in every serialized field, plus optional JSON values.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Prefabs
    {
        /// Creates a blank prefab of the component type under parent; Resources/Prefabs/[type name].json may give values.
        public static Component Create(Type type, Transform parent = null)
        {
            var go = new GameObject(type.Name) { active = false };
            go.transform.SetParent(parent, false);
            var component = go.AddComponent(type);
            Fill(component, type, go, new HashSet<Type> { type });
            var data = Resources.Load<TextAsset>("Prefabs/" + type.Name);
            if (data != null) Apply(component, JObject.Parse(data.text), go);
            go.active = true;
            if (go.activeInHierarchy) Engine.PropagateActive(go, true);
            return component;
        }

        /// A blank asset that is no component, such as a sound or curve database.
        public static object CreateAsset(Type type)
        {
            var asset = Activator.CreateInstance(type, true);
            var owner = new GameObject(type.Name);
            Fill(asset, type, owner, new HashSet<Type> { type });
            var data = Resources.Load<TextAsset>("Prefabs/" + type.Name);
            if (data != null) Apply(asset, JObject.Parse(data.text), owner);
            return asset;
        }

        public static T Create<T>(Transform parent = null) where T : Component
        {
            return (T)Create(typeof(T), parent);
        }

        private static void Fill(object target, Type type, GameObject owner, HashSet<Type> path)
        {
            foreach (var f in Cloner.SerializedFields(type))
            {
                if (f.GetValue(target) != null) continue;
                var blank = Requires(type, f.FieldType) ? owner.GetComponent(f.FieldType) : Blank(f.FieldType, f.Name, owner, path);
                if (blank != null) f.SetValue(target, blank);
            }
        }

        /// A field of a type its class requires ([RequireComponent]) holds the object's own component, as a prefab links it.
        private static bool Requires(Type type, Type fieldType)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.type == fieldType) return true;
            }
            return false;
        }

        private static object Blank(Type t, string name, GameObject owner, HashSet<Type> path)
        {
            if (t == typeof(string)) return "";
            // An empty field of GameObject or component type gets a new child object here, whereas
            // a reference that a Unity prefab leaves unassigned stays null.
            if (t == typeof(GameObject)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || path.Contains(t)) return null;
                var child = Child(owner, name);
                if (t == typeof(Transform)) return child.transform;
                var component = child.AddComponent(t);
                path.Add(t);
                Fill(component, t, child, path);
                path.Remove(t);
                return component;
            }
            // A field of any other engine object type gets a fresh instance named after the field,
            // where Unity leaves an unassigned asset reference null.
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (Cloner.IsSerializableClass(t) && !path.Contains(t))
            {
                var instance = Activator.CreateInstance(t, true);
                path.Add(t);
                Fill(instance, t, owner, path);
                path.Remove(t);
                return instance;
            }
            return null;
        }

        private static GameObject Child(GameObject owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        /// On a component, a name that is a component class adds that component, blank, to its object.
        private static void Apply(object target, JObject data, GameObject owner)
        {
            if (target is GameObject holder)
            {
                // On a game object, each name is a sibling field whose object it holds.
                foreach (var property in data.Properties()) owner.transform.children.Find(t => t.name == property.Name).SetParent(holder.transform, false);
                return;
            }
            if (target is Component c) owner = c.gameObject;
            foreach (var property in data.Properties())
            {
                var added = target is Component ? typeof(Prefabs).Assembly.GetType(property.Name) : null;
                if (added != null)
                {
                    var component = owner.AddComponent(added);
                    Fill(component, added, owner, new HashSet<Type> { added });
                    Apply(component, (JObject)property.Value, owner);
                    continue;
                }
                var field = Field(target.GetType(), property.Name);
                field.SetValue(target, Value(field.FieldType, field.GetValue(target), property.Value, property.Name, owner));
            }
        }

        private static object Value(Type type, object current, JToken token, string name, GameObject owner)
        {
            if (token is JObject obj && !type.IsValueType)
            {
                var value = current ?? Blank(type, name, owner, new HashSet<Type>());
                Apply(value, obj, owner);
                return value;
            }
            if (token is JArray array)
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                for (int i = 0; i < array.Count; i++) items.Add(Value(elementType, null, array[i], name + i, owner));
                if (!type.IsArray)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    items.ForEach(item => list.Add(item));
                    return list;
                }
                var result = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                return result;
            }
            return token.ToObject(type);
        }

        private static System.Reflection.FieldInfo Field(Type type, string name)
        {
            foreach (var f in Cloner.SerializedFields(type))
            {
                if (f.Name == name) return f;
            }
            throw new ArgumentException("Prefab data names no serialized field " + name + " on " + type.Name);
        }
    }
}
