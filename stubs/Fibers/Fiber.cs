// Stand-in for the maker's Fibers library: coroutines with nested enumerators, exit handlers and buckets.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fibers.Extensions { }

namespace Fibers
{
    public enum FiberBucket { Frame, Manual }

    public class Fiber
    {
        public delegate void OnExitHandler();

        /// Yielded by an enumerator: the handler runs when that enumerator ends or the fiber is terminated. A later one replaces it.
        public class OnExit
        {
            internal readonly OnExitHandler handler;

            public OnExit(OnExitHandler handler) { this.handler = handler; }
        }

        private class Level
        {
            public IEnumerator routine;
            public OnExitHandler exit;
        }

        private static readonly List<Fiber> frameFibers = new List<Fiber>();
        private static GameObject driver;

        private readonly Stack<Level> stack = new Stack<Level>();
        private readonly FiberBucket bucket;

        public Fiber(FiberBucket bucket = FiberBucket.Frame) { this.bucket = bucket; }

        public Fiber(IEnumerator routine, FiberBucket bucket = FiberBucket.Frame) : this(bucket) { Start(routine); }

        public bool IsTerminated { get { return stack.Count == 0; } }

        public void Start(IEnumerator routine)
        {
            Terminate();
            stack.Push(new Level { routine = routine });
            if (bucket == FiberBucket.Frame && !frameFibers.Contains(this))
            {
                frameFibers.Add(this);
                if (driver == null) driver = new GameObject("[Fibers]", typeof(FiberDriver));
            }
        }

        /// Runs until the next plain yield; false once the fiber has ended.
        public bool Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.routine.MoveNext();
                }
                catch
                {
                    try
                    {
                        Terminate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    throw;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (top.exit != null) top.exit();
                    continue;
                }
                var current = top.routine.Current;
                if (current is IEnumerator nested) stack.Push(new Level { routine = nested });
                else if (current is OnExit onExit) top.exit = onExit.handler;
                else return true;
            }
            return false;
        }

        /// Ends the fiber, running the exit handlers from the innermost enumerator out.
        public void Terminate()
        {
            while (stack.Count > 0)
            {
                var level = stack.Pop();
                if (level.exit != null) level.exit();
            }
        }

        private class FiberDriver : MonoBehaviour
        {
            private void Update()
            {
                foreach (var fiber in frameFibers.ToArray())
                {
                    try
                    {
                        if (!fiber.Step()) frameFibers.Remove(fiber);
                    }
                    catch (Exception e)
                    {
                        frameFibers.Remove(fiber);
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public class FiberRunner
    {
        private readonly List<Fiber> fibers = new List<Fiber>();
        private readonly FiberBucket bucket;

        public FiberRunner(FiberBucket bucket = FiberBucket.Frame) { this.bucket = bucket; }

        public Fiber Run(IEnumerator routine, bool stepNow = true)
        {
            var fiber = new Fiber(routine, bucket);
            fibers.Add(fiber);
            if (stepNow && bucket == FiberBucket.Manual) fiber.Step();
            return fiber;
        }

        public void Step()
        {
            foreach (var fiber in fibers.ToArray()) fiber.Step();
        }

        public bool IsDone()
        {
            return fibers.TrueForAll(f => f.IsTerminated);
        }
    }

    public static class FiberHelper
    {
        /// Yields at least once, then until that much simulated time has passed.
        public static IEnumerator Wait(float seconds)
        {
            float elapsed = 0;
            do
            {
                yield return null;
                elapsed += Time.deltaTime;
            } while (elapsed < seconds - 1e-4f);
        }

        /// Steps all of them once per frame until every one has ended.
        public static IEnumerator RunParallel(params IEnumerator[] routines)
        {
            var fibers = Array.ConvertAll(routines, r => new Fiber(r, FiberBucket.Manual));
            yield return new Fiber.OnExit(() => Array.ForEach(fibers, f => f.Terminate()));
            while (true)
            {
                bool running = false;
                foreach (var fiber in fibers) running |= fiber.Step();
                if (!running) yield break;
                yield return null;
            }
        }

        public static IEnumerator RunDelayed(float seconds, Action action)
        {
            yield return Wait(seconds);
            action();
        }
    }
}

/// Stand-in for the maker's shared fiber pool.
public static class FiberCtrl
{
    public static class Pool
    {
        public static Fibers.Fiber Run(IEnumerator routine, bool stepNow = true)
        {
            var fiber = new Fibers.Fiber(routine);
            if (stepNow) fiber.Step();
            return fiber;
        }
    }
}
