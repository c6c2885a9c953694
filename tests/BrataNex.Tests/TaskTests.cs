/*
 * Tests the task framework through a configurable Step task. Groups run their children in order
 * and combine progress. A TaskContext observes a task's result, alerts and state flags. Tasks can
 * be stopped, cloned and round-tripped through XML serialization. Each test asserts right after
 * Start returns, so Start is expected to run the task to its end on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace BrataNex.Tests
{
    /// <summary>
    /// Test task whose properties choose what OnGo does: run a hook, report progress, raise an
    /// alert, fail, or otherwise set Result to its Name. A failure is thrown after progress and
    /// alerts, so those are still reported first.
    /// </summary>
    public class Step : Task
    {
        public int Percent { get; set; }
        public eMessageGrade? Grade { get; set; }
        public bool Fail { get; set; }
        public Action During;

        protected override void OnGo()
        {
            if (During != null)
                During();
            if (Percent > 0)
                ReportProgress(new TaskProgressChangedEventArgs(Percent, Name));
            if (Grade.HasValue)
                ReportAlert(new TaskAlertEventArgs(Grade.Value, Name));
            if (Fail)
                throw new InvalidOperationException("broken " + Name);
            Result = Name;
        }
    }

    public class TaskTests
    {
        /// <summary>
        /// Serializes and deserializes through XmlSerializer to show what survives persistence.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void GroupRunsChildrenInOrderWithSummedProgressAndForwardedAlerts()
        {
            TaskGroup group = new TaskGroup();
            group.Add(new Step { Name = "a", Percent = 50, Grade = eMessageGrade.Warn });
            group.Add(new Step { Name = "b", Grade = eMessageGrade.Error });
            group.Add(new Step { Name = "c" });
            group.Add(new Step { Name = "d" });
            TaskContext context = new TaskContext(group);
            List<int> percents = new List<int>();
            group.ProgressChanged += new TaskProgressChangedEventHandler((s, e) => percents.Add(e.Percent));

            group.Start(false);

            // Progress is scaled to the group: child a's 50 percent spread over four children is
            // 12.5, and 12 is expected, reported once.
            Assert.Equal(new[] { 12 }, percents);
            Assert.Equal(12, context.CurrentPercent);
            Assert.Equal("a", context.CurrentUserState);
            // With ReportChildrenLifetime left at its default, the group adds a start and an end
            // alert around each child, interleaved with the children's own alerts. Four children
            // give 8 such alerts, plus 2 grade alerts, for 10 in total.
            Assert.Equal(new[] { "开始执行第 1 项子任务: a", "a", "第 1 项子任务执行结束: a", "开始执行第 2 项子任务: b", "b" },
                context.Alerts.Take(5).Select(a => a.Message));
            Assert.Equal(10, context.Alerts.Count);
            // Warn and Error alerts set their flags without stopping the run; the group still
            // completes.
            Assert.True(context.HasCompleted && context.HasWarn && context.HasError);
            Assert.False(context.HasException || context.HasStopped || context.IsBusy);
            Assert.Equal("d", ((Step)group[3]).Result);
        }

        [Fact]
        public void ContextFollowsResultAndBusyAndIsResetOnNextStart()
        {
            Step step = new Step { Name = "x", Grade = eMessageGrade.Warn };
            TaskContext context = new TaskContext(step);
            List<bool> busy = new List<bool>();
            // Records every IsBusy change, so two runs must give true, false, true, false.
            context.PropertyChanged += (s, e) => { if (e.PropertyName == "IsBusy") busy.Add(context.IsBusy); };

            step.Start(false);
            Assert.Equal("x", context.Result);
            Assert.True(context.HasWarn);

            step.Grade = null;
            // The second start is in validate mode, and the context must be reset, clearing the
            // earlier warning and alerts.
            step.Start(true);
            Assert.True(step.IsValidateMode);
            Assert.False(context.HasWarn);
            Assert.Empty(context.Alerts);
            Assert.Equal(new[] { true, false, true, false }, busy);
        }

        [Fact]
        public void FailingChildIsTerminatedAndGroupGoesOn()
        {
            // With child lifetime alerts turned off, only the failure's alert remains in the
            // context.
            TaskGroup group = new TaskGroup { ReportChildrenLifetime = false };
            Step broken = new Step { Name = "a", Fail = true };
            Exception terminated = null;
            broken.Terminated += new TaskTerminatedEventHandler((s, e) => terminated = e.Exception);
            group.Add(broken);
            group.Add(new Step { Name = "b" });
            TaskContext context = new TaskContext(group);

            group.Start(false);

            // The failing child raises Terminated with its exception and keeps a null Result, yet
            // the group goes on to run b and still completes.
            Assert.Equal("broken a", terminated.Message);
            Assert.Equal(eMessageGrade.Exception, context.Alerts.Single().Grade);
            Assert.True(context.HasException && context.HasCompleted);
            Assert.Null(broken.Result);
            Assert.Equal("b", ((Step)group[1]).Result);
        }

        [Fact]
        public void StoppedGroupEndsStoppedAndStartsNoLaterChild()
        {
            TaskGroup group = new TaskGroup();
            // Child a stops its own group mid-run. Its Result is expected to stay null, so the
            // stop takes effect before OnGo finishes, and b must never start.
            group.Add(new Step { Name = "a", Percent = 10, During = () => group.Stop() });
            Step later = new Step { Name = "b" };
            int laterStarts = 0;
            later.Started += new TaskStartedEventHandler((s, e) => laterStarts++);
            group.Add(later);
            TaskContext context = new TaskContext(group);
            List<string> events = new List<string>();
            group.Stopped += new TaskStoppedEventHandler((s, e) => events.Add("stopped"));
            group.Completed += new TaskCompletedEventHandler((s, e) => events.Add("completed"));
            group.Ended += new TaskEndedEventHandler((s, e) => events.Add("ended"));

            group.Start(false);

            // A stopped run raises Stopped and Ended but not Completed.
            Assert.Equal(new[] { "stopped", "ended" }, events);
            Assert.True(context.HasStopped);
            Assert.False(context.HasCompleted || context.IsBusy);
            Assert.Equal(0, laterStarts);
            Assert.Null(((Step)group[0]).Result);
        }

        [Fact]
        public void TaskStoppedBeforeStartStopsAtOnceForThatRunOnly()
        {
            Step step = new Step { Name = "x" };
            TaskContext context = new TaskContext(step);

            // A Stop before Start ends only the next run at once; the run after that proceeds
            // normally.
            step.Stop();
            step.Start(false);
            Assert.True(context.HasStopped);
            Assert.Null(step.Result);

            step.Start(false);
            Assert.False(context.HasStopped);
            Assert.Equal("x", context.Result);
        }

        [Fact]
        public void CloneCopiesSavedPropertiesAndClonesChildren()
        {
            TaskGroup group = new TaskGroup { Name = "g", MaxinumPercent = 80 };
            Step step = new Step { Name = "a", Percent = 30 };
            group.Add(step);
            int reports = 0;
            step.ProgressChanged += new TaskProgressChangedEventHandler((s, e) => reports++);

            // The clone copies the saved settings and clones its children, but not the event
            // subscribers: the original step's handler never fires.
            TaskGroup clone = (TaskGroup)group.Clone();
            clone.Start(false);

            Assert.Equal("g", clone.Name);
            Assert.Equal(80, clone.MaxinumPercent);
            Step copy = (Step)clone.Single();
            Assert.NotSame(step, copy);
            Assert.Equal(30, copy.Percent);
            Assert.Same(step, group.Single());
            Assert.Equal(0, reports);
        }

        [Fact]
        public void NestedGroupRoundTripsThroughXml()
        {
            TaskGroup inner = new TaskGroup { Name = "inner", ReportChildrenLifetime = false };
            inner.Add(new Step { Name = "deep", Grade = eMessageGrade.Error });
            TaskGroup group = new TaskGroup { Name = "outer", MininumPercent = 5 };
            // This step has no Name, which checks that a null survives the round trip.
            group.Add(new Step { Percent = 40, Fail = true });
            // Nesting a group checks that Step and TaskGroup children come back as their own
            // types.
            group.Add(inner);

            TaskGroup loaded = RoundTrip(group);

            Assert.Equal("outer", loaded.Name);
            Assert.Equal(5, loaded.MininumPercent);
            Step first = Assert.IsType<Step>(loaded[0]);
            Assert.Null(first.Name);
            Assert.Equal(40, first.Percent);
            Assert.True(first.Fail);
            TaskGroup loadedInner = Assert.IsType<TaskGroup>(loaded[1]);
            Assert.False(loadedInner.ReportChildrenLifetime);
            Assert.Equal(eMessageGrade.Error, ((Step)loadedInner.Single()).Grade);
        }

        [Fact]
        public void ContextRoundTripsThroughXmlWithoutUserState()
        {
            TaskGroup group = new TaskGroup();
            group.Add(new Step { Name = "a", Percent = 100, Grade = eMessageGrade.Warn });
            group.Add(new Step { Name = "b", Fail = true });
            TaskContext context = new TaskContext(group);
            // a reaches 100 percent of one of two children, so 50 is expected; b fails and adds an
            // Exception alert.
            group.Start(false);

            TaskContext loaded = RoundTrip(context);

            Assert.Equal(50, loaded.CurrentPercent);
            Assert.True(loaded.HasCompleted && loaded.HasWarn && loaded.HasException);
            Assert.Equal(context.Alerts.Select(a => a.Grade + a.Message), loaded.Alerts.Select(a => a.Grade + a.Message));
            // UserState is not persisted: the exception alert has one in memory but none after
            // loading.
            Assert.All(loaded.Alerts, a => Assert.Null(a.UserState));
            Assert.NotNull(context.Alerts.Single(a => a.Grade == eMessageGrade.Exception).UserState);
            Assert.Equal(new[] { "a", "b" }, ((TaskGroup)loaded.Task).Select(t => t.Name));
        }
    }
}
