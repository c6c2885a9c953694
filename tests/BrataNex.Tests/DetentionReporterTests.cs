/*
 * Tests a reporter that waits after each Set before reporting only the latest value, and that can
 * optionally keep repeating reports until stopped. The attribute disables parallel execution of
 * every test collection in this assembly.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrataNex.Tests
{
    public class DetentionReporterTests
    {
        [Fact]
        public void EachSetRestartsTheDelayAndOnlyTheLastValueIsReported()
        {
            List<object> values = new List<object>();
            using (ManualResetEvent fired = new ManualResetEvent(false))
            using (DetentionReporter reporter = DetentionReporter.Create(e => { lock (values) values.Add(e.Value); fired.Set(); }, 400, 400))
            {
                // Each Set comes 250 ms after the last one, inside the 400 ms window, so only the
                // value 3 may ever be reported.
                reporter.Set(1);
                Thread.Sleep(250);
                reporter.Set(2);
                Thread.Sleep(250);
                reporter.Set(3);
                Assert.True(fired.WaitOne(5000));
                Thread.Sleep(600);
                lock (values)
                    Assert.Equal(new object[] { 3 }, values);
            }
        }

        [Fact]
        public void RepeatReportsAgainUntilStopped()
        {
            int count = 0;
            using (DetentionReporter reporter = DetentionReporter.Create(e => Interlocked.Increment(ref count), 50, 50, true))
            {
                reporter.Start("x");
                SpinWait.SpinUntil(() => Volatile.Read(ref count) >= 3, 5000);
                // After Stop, a short settle period lets any report already in progress finish;
                // after that the count must stay fixed.
                reporter.Stop();
                Thread.Sleep(200);
                int stopped = Volatile.Read(ref count);
                Thread.Sleep(400);

                Assert.True(stopped >= 3);
                Assert.Equal(stopped, Volatile.Read(ref count));
            }
        }
    }
}
