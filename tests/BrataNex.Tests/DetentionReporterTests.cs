using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace BrataNex.Tests
{
    public class DetentionReporterTests
    {
        [Fact]
        public void EachSetRestartsTheDelayAndOnlyTheLastValueIsReported()
        {
            List<object> values = new List<object>();
            using (DetentionReporter reporter = DetentionReporter.Create(e => { lock (values) values.Add(e.Value); }, 300, 300))
            {
                reporter.Set(1);
                Thread.Sleep(100);
                reporter.Set(2);
                Thread.Sleep(100);
                reporter.Set(3);
                Thread.Sleep(900);
            }
            Assert.Equal(new object[] { 3 }, values);
        }

        [Fact]
        public void RepeatReportsAgainUntilStopped()
        {
            int count = 0;
            using (DetentionReporter reporter = DetentionReporter.Create(e => Interlocked.Increment(ref count), 50, 50, true))
            {
                reporter.Start("x");
                SpinWait.SpinUntil(() => Volatile.Read(ref count) >= 3, 5000);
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
