/*
 * Demonstrates the library end to end. It prints each configured cache, runs a two-task group and
 * prints its progress, alerts, state and results, writes the group as XML, chains queued steps
 * including a failing one and waits for the last, then stores and reads a setting. The two tasks
 * defined here show how a Task subclass works: OnGo does the work, ReportProgress and ReportAlert
 * raise events, and Result holds the outcome.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace BrataNex.Example
{
    /// <summary>
    /// 分步计数的任务
    /// </summary>
    public class CountTask : Task
    {
        public int Steps { get; set; }

        protected override void OnGo()
        {
            // Percent is truncated by integer division: Steps 2 gives 50 then 100, and Steps 3
            // gives 33, 66, 100. Steps 0 skips the loop and sets Result to 0. ReportProgress
            // throws TaskStopException once a stop is requested, and Task.Start turns that into
            // the Stopped event.
            for (int i = 1; i <= Steps; i++)
                ReportProgress(new TaskProgressChangedEventArgs(i * 100 / Steps, i));
            Result = Steps;
        }
    }

    /// <summary>
    /// 检查数值并告警的任务
    /// </summary>
    public class CheckTask : Task
    {
        public int Limit { get; set; }

        protected override void OnGo()
        {
            // With Limit 5, as in Main, this raises a Warn alert reading "limit 5 is low" and
            // Result becomes false; the alert does not end the task.
            if (Limit < 10)
                ReportAlert(new TaskAlertEventArgs(eMessageGrade.Warn, string.Format("limit {0} is low", Limit)));
            Result = Limit >= 10;
        }
    }

    public class Program
    {
        public static void Main()
        {
            Console.WriteLine("Cache settings:");
            CacheElementCollection caches = CacheSettings.GetSettings().Caches;
            // An OutTime of null is printed as "none".
            for (int i = 0; i < caches.Count; i++)
                Console.WriteLine("  {0}: outTime {1}, autoActiveTime {2}, refreshFrequency {3}",
                    caches[i].Name, caches[i].OutTime == null ? "none" : caches[i].OutTime.ToString(), caches[i].AutoActiveTime, caches[i].RefreshFrequency);

            TaskGroup group = new TaskGroup { Name = "demo" };
            group.Add(new CountTask { Name = "count", Steps = 2 });
            group.Add(new CheckTask { Name = "check", Limit = 5 });
            TaskContext context = new TaskContext(group);
            group.ProgressChanged += new TaskProgressChangedEventHandler((s, e) => Console.WriteLine("Progress: {0}%", e.Percent));
            group.Start(false);
            foreach (TaskAlertEventArgs alert in context.Alerts)
                Console.WriteLine("Alert {0}: {1}", alert.Grade, alert.Message);
            Console.WriteLine("Completed {0}, warned {1}, busy {2}, results: count {3}, check {4}",
                context.HasCompleted, context.HasWarn, context.IsBusy, ((Task)group[0]).Result, ((Task)group[1]).Result);

            StringWriter xml = new StringWriter();
            new XmlSerializer(typeof(TaskGroup)).Serialize(xml, group);
            Console.WriteLine("Group as XML:");
            Console.WriteLine(xml);

            // Main blocks on this event until the queue's final step sets it, since the steps run
            // on another thread.
            ManualResetEvent done = new ManualResetEvent(false);
            new ActionQueue()
                .Error(e => Console.WriteLine("Queue error: {0} ({1})", e.Message, e.InnerException.Message))
                .DoAsync(() => Console.WriteLine("Queue: async step on thread {0}", Thread.CurrentThread.ManagedThreadId))
                .Do(() => { throw new InvalidOperationException("this step fails"); })
                .Do(() => Console.WriteLine("Queue: skipped after the failure"))
                .Error(e => Console.WriteLine("Queue error: {0}", e.Message))
                .Do(() => done.Set());
            done.WaitOne();

            AppGlobalSettings.Current.SetValue("Greeting", "hello");
            Console.WriteLine("Setting Greeting: {0}, logs folder: {1}",
                AppGlobalSettings.Current.TryGetValue<string>("Greeting", null), AppGlobalSettings.Current.GetLogsDirectoryName());

            // Mono may hang at a plain return while the queue's thread still waits on the thread pool.
            Environment.Exit(0);
        }
    }
}
