// Stand-in for the maker's FiberFlow library: one current flow at a time, run on a fiber, with a queue behind it.
using System.Collections;
using System.Collections.Generic;
using Fibers;
using UnityEngine;

namespace FiberFlow { }

public abstract class Flow
{
    private static readonly Queue<Flow> queue = new Queue<Flow>();
    private readonly Fiber fiber = new Fiber();

    public static Flow Current { get; private set; }

    protected abstract IEnumerator Logic();

    /// Ends the current flow, if any, and starts this one at once.
    public static void Start(Flow flow)
    {
        var previous = Current;
        Current = flow;
        if (previous != null) previous.fiber.Terminate();
        Debug.Log("[flow] " + flow.GetType().Name + " started");
        flow.fiber.Start(flow.Run());
        flow.fiber.Step();
    }

    /// Starts the flow after the current one ends, or now when none runs.
    public static void Enqueue(Flow flow)
    {
        if (Current == null) Start(flow);
        else queue.Enqueue(flow);
    }

    private IEnumerator Run()
    {
        yield return new Fiber.OnExit(() =>
        {
            Debug.Log("[flow] " + GetType().Name + " ended");
            if (Current != this) return;
            Current = null;
            if (queue.Count > 0) Start(queue.Dequeue());
        });
        yield return Logic();
    }
}
