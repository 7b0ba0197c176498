// Stand-in for the Unity engine's player loop: magic methods by reflection, one call per frame, deferred destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// Runs one frame of simulated time: Start, Update, LateUpdate, then the deferred destroys.
        public static void RunFrame()
        {
            // No FixedUpdate or coroutine step runs in this frame, unlike Unity's player loop,
            // which calls FixedUpdate on its physics timestep.
            foreach (var b in behaviours.ToArray())
            {
                if (!b.isActiveAndEnabled || !b.awoken) continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                    if (!b.isActiveAndEnabled) continue;
                }
                Send(b, "Update");
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && b.started) Send(b, "LateUpdate");
            }
            foreach (var obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
        }

        /// Calls a magic method if the component's class declares one; an exception is logged and the frame goes on.
        public static void Send(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                // A magic method that returns IEnumerator, such as a coroutine Start, only yields
                // an enumerator that is never run in this stub, unlike Unity, which runs it as a
                // coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Register(Component component)
        {
            components.Add(component);
            if (component is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// Sends Awake/OnEnable or OnDisable to the behaviours of a game object and its active children.
        internal static void PropagateActive(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (nowActive) Activate(c);
                else if (c is MonoBehaviour mb && mb.enabled && mb.awoken) Send(mb, "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) PropagateActive(child.gameObject, nowActive);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) PropagateActive(go, false);
                DestroyTree(go);
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.awoken) Send(mb, "OnDisable");
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            components.Remove(c);
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }
    }
}
