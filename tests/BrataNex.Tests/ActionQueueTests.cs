/*
 * Tests a fluent action queue. Do steps run through the creator's synchronization context, while
 * DoAsync steps run off it. The tests check ordering, error handlers that skip failed steps until
 * the next Error step, immediate steps jumping ahead, and Dispose dropping pending work. A shared
 * event signals the end of each chain.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace BrataNex.Tests
{
    public class ActionQueueTests
    {
        /// <summary>
        /// Posts to the thread pool like the base context, but installs itself as current while the
        /// callback runs, so a step can tell whether it was routed through this context.
        /// </summary>
        private class RecordingContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                base.Post(s =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        // Cleared afterwards so pooled threads don't keep this context for
                        // unrelated work.
                        SetSynchronizationContext(null);
                    }
                }, state);
            }
        }

        private readonly RecordingContext context = new RecordingContext();
        private readonly List<string> steps = new List<string>();
        private readonly ManualResetEvent done = new ManualResetEvent(false);

        /// <summary>
        /// Installs the test context only while the queue is built, and then restores the previous
        /// one, so the test thread itself stays outside the context.
        /// </summary>
        private ActionQueue CreateQueue()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                return new ActionQueue();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Add(string step)
        {
            lock (steps)
                steps.Add(step);
        }

        [Fact]
        public void StepsRunInOrderAsyncOffTheCreatingThreadAndSyncThroughItsContext()
        {
            ActionQueue queue = CreateQueue();
            int creator = Thread.CurrentThread.ManagedThreadId;

            // The first async step is expected to run on another thread and outside the context;
            // the sync step is expected to run inside it.
            queue.DoAsync(() => Add(string.Format("async {0} {1}", Thread.CurrentThread.ManagedThreadId != creator, SynchronizationContext.Current == context)))
                .Do(() => Add(string.Format("sync {0}", SynchronizationContext.Current == context)))
                .DoAsync(() => Add("async again"))
                .Do(() => done.Set());

            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { "async True False", "sync True", "async again" }, steps);
        }

        [Fact]
        public void FailureGoesToHandlerAndSkipsStepsUntilNextErrorStep()
        {
            List<Exception> failures = new List<Exception>();
            Action failing = () => { throw new InvalidOperationException("sync failure"); };

            CreateQueue()
                .Error(e => failures.Add(e))
                .Do(failing)
                .Do(() => Add("skipped"))
                .Error(e => failures.Add(e))
                .Do(() => Add("resumed"))
                .DoAsync(() => { throw new InvalidOperationException("async failure"); })
                .DoAsync(() => Add("skipped again"))
                .Error(e => failures.Add(e))
                .Do(() => done.Set());

            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { "resumed" }, steps);
            // A sync failure reaches the handler wrapped: the outer message is the delegate's
            // ToString and the inner exception is the original. The async failure arrives
            // unwrapped.
            Assert.Equal(failing.ToString(), failures[0].Message);
            Assert.Equal("sync failure", failures[0].InnerException.Message);
            Assert.Equal("async failure", failures[1].Message);
            Assert.Equal(2, failures.Count);
        }

        [Fact]
        public void ImmediateStepsRunBeforeWaitingOnesInTheirOrder()
        {
            ManualResetEvent gate = new ManualResetEvent(false);
            ActionQueue queue = CreateQueue();

            // The first step blocks on the gate so the others queue behind it; the immediate steps
            // must jump ahead in the order given.
            queue.DoAsync(() => gate.WaitOne())
                .Do(() => Add("a"))
                .DoAsync(() => Add("b"))
                .DoImmediately(() => Add("i1"))
                .DoImmediatelyAsync(() => Add("i2"))
                .Do(() => done.Set());
            gate.Set();

            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { "i1", "i2", "a", "b" }, steps);
        }

        [Fact]
        public void DisposeDropsWaitingStepsWithoutBlocking()
        {
            ManualResetEvent gate = new ManualResetEvent(false);
            ActionQueue queue = CreateQueue();

            queue.DoAsync(() => { gate.WaitOne(); Add("running"); })
                .DoAsync(() => Add("waiting"));
            // The sleeps let the first step start, then give the dropped step time to show up if
            // Dispose had not discarded it.
            Thread.Sleep(100);
            queue.Dispose();
            gate.Set();
            Thread.Sleep(300);

            Assert.Equal(new[] { "running" }, steps);
        }
    }
}
