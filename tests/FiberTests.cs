/*
 * These tests run the Fibers scheduler in-process. One drives a fiber step by step through nested
 * enumerators whose Fiber.OnExit handlers must run when each enumerator ends or when the fiber is
 * terminated. The other lets Engine.RunFrame advance a fiber through FiberHelper waits and counts
 * the frames the simulated time takes.
 */
using System.Collections;
using Fibers;
using UnityEngine;
using Xunit;

public class FiberTests
{
    private static IEnumerator Guarded(System.Action onExit, int frames)
    {
        // The exit handler is registered before any frame is yielded, so it runs however the
        // enumerator is left.
        yield return new Fiber.OnExit(() => onExit());
        for (int i = 0; i < frames; i++) yield return null;
    }

    private static IEnumerator Outer(System.Collections.Generic.List<string> log)
    {
        yield return new Fiber.OnExit(() => log.Add("outer"));
        yield return Guarded(() => log.Add("inner"), 1);
        log.Add("after inner");
        yield return null;
    }

    [Fact]
    public void ExitHandlersRunWhenAnEnumeratorEndsAndOnTerminate()
    {
        var log = new System.Collections.Generic.List<string>();
        // The Manual bucket means only explicit Step calls advance this fiber.
        var fiber = new Fiber(Outer(log), FiberBucket.Manual);
        // The first step enters Guarded and stops at its yield null, so no handler has run. The
        // second step finishes Guarded, which runs "inner" before Outer resumes to log "after
        // inner". The third step ends Outer and runs "outer".
        Assert.True(fiber.Step());
        Assert.Empty(log);
        Assert.True(fiber.Step());
        Assert.Equal(new[] { "inner", "after inner" }, log);
        Assert.False(fiber.Step());
        Assert.Equal(new[] { "inner", "after inner", "outer" }, log);

        log.Clear();
        // The same fiber is restarted with a new enumerator; terminating it inside Guarded runs
        // the exit handlers innermost first.
        fiber.Start(Outer(log));
        fiber.Step();
        fiber.Terminate();
        Assert.Equal(new[] { "inner", "outer" }, log);
        Assert.True(fiber.IsTerminated);
    }

    [Fact]
    public void WaitAndRunParallelTakeTheirSimulatedTime()
    {
        int frames = 0;
        bool done = false;
        IEnumerator Routine()
        {
            // RunParallel ends only when the longer wait, one second, is over.
            yield return FiberHelper.RunParallel(FiberHelper.Wait(1f), FiberHelper.Wait(0.5f));
            done = true;
        }
        // The fiber is never stepped here; the loop depends on Engine.RunFrame to advance it, and
        // the frames < 1000 cap stops the loop if it never finishes.
        new Fiber(Routine());
        while (!done && frames < 1000)
        {
            Engine.RunFrame();
            frames++;
        }
        // The fiber starts on the first frame, so one second of 60 frames ends on the 61st.
        Assert.Equal(61, frames);
    }
}
