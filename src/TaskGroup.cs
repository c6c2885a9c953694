/*
 * Groups child tasks into one task that runs them one after another and maps each child's progress
 * into a share of this group's MininumPercent to MaxinumPercent range. Children sit in an
 * observable list whose changes are passed on through this group's own CollectionChanged event.
 * While DoTask runs a child, the group subscribes to that child's progress, alert and stopped
 * events, and drops those subscriptions afterwards, so child events reach the group only during
 * that child's run. Stop, Dispose and Clone are passed on to the children. The XML methods write
 * the group's own properties, followed by a Tasks element that holds the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Collections.Specialized;

namespace BrataNex
{
    /// <summary>
    /// 表示任务组。
    /// </summary>
    [Serializable]
    public class TaskGroup : Task, IList<ITask>, INotifyCollectionChanged
    {
        #region Field

        /// <summary>
        /// Holds the child tasks; the list members lock on this collection, and its change events
        /// are relayed through listTask_CollectionChanged.
        /// </summary>
        private ObservableCollection<ITask> listTask;

        /// <summary>
        /// Raised with this group as sender for each change to the child list, except while ReadXml
        /// refills it.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region Property

        [Enabled(false)]
        [XmlIgnore]
        public ITask this[int index]
        {
            // Reads go through Get, which takes the list lock; writes replace the entry directly,
            // which makes ObservableCollection raise a Replace change.
            get { return Get(index); }
            set { listTask[index] = value; }
        }

        [Enabled(false)]
        [XmlIgnore]
        public bool IsReadOnly { get { return false; } }

        [Enabled(false)]
        [XmlIgnore]
        public int Count { get { return listTask.Count; } }

        /// <summary>
        /// 获取或设置是否把子任务的状态报告到整体的状态
        /// </summary>
        [Enabled(false)]
        public bool ReportChildrenLifetime { get; set; }

        /// <summary>
        /// Lower bound of the group's reported progress, 0 by default; ReportProgress spreads child
        /// progress between this and MaxinumPercent.
        /// </summary>
        [Enabled(false)]
        public int MininumPercent { get; set; }

        [Enabled(false)]
        public int MaxinumPercent { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// 初始化任务组。
        /// </summary>
        public TaskGroup()
        {
            listTask = new ObservableCollection<ITask>();
            listTask.CollectionChanged += new NotifyCollectionChangedEventHandler(listTask_CollectionChanged);
            ReportChildrenLifetime = true;
            MininumPercent = 0;
            MaxinumPercent = 100;
        }

        #endregion

        #region Method

        /// <summary>
        /// Subscribes the group's handlers to a child's events; DoTask pairs each call with
        /// UninstallTask in a finally block, so handlers are removed even when the child's Start
        /// throws.
        /// </summary>
        protected void InstallTask(ITask task)
        {
            task.ProgressChanged += task_ProgressChanged;
            task.Alert += task_Alert;
            task.Stopped += task_Stopped;
        }

        protected void UninstallTask(ITask task)
        {
            task.ProgressChanged -= task_ProgressChanged;
            task.Alert -= task_Alert;
            task.Stopped -= task_Stopped;
        }

        public void Add(ITask task)
        {
            lock (listTask)
            {
                listTask.Add(task);
            }
        }

        public ITask Get(int index)
        {
            lock (listTask)
            {
                return listTask[index];
            }
        }

        public void Clear()
        {
            lock (listTask)
            {
                listTask.Clear();
            }
        }

        public bool Contains(ITask item)
        {
            lock (listTask)
            {
                return listTask.Contains(item);
            }
        }

        public void CopyTo(ITask[] array, int arrayIndex)
        {
            lock (listTask)
            {
                listTask.CopyTo(array, arrayIndex);
            }
        }

        public int IndexOf(ITask item)
        {
            lock (listTask)
            {
                return listTask.IndexOf(item);
            }
        }

        public void Insert(int index, ITask item)
        {
            lock (listTask)
            {
                listTask.Insert(index, item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (listTask)
            {
                listTask.RemoveAt(index);
            }
        }

        public bool Remove(ITask item)
        {
            lock (listTask)
            {
                return listTask.Remove(item);
            }
        }

        public IEnumerator<ITask> GetEnumerator()
        {
            return listTask.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Stops this group first, then each child while holding the list lock.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            lock (listTask)
            {
                foreach (ITask task in this)
                {
                    task.Stop();
                }
            }
        }
        /// <summary>
        /// 当子任务进度改变后发生。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskProgressChanged(object sender, TaskProgressChangedEventArgs e)
        {
        }


        protected virtual void OnTaskAlert(object sender, TaskAlertEventArgs e)
        {
        }

        protected override void OnGo()
        {
            DoTask();
        }

        public override void Dispose()
        {
            // Disposes children in list order, ending at the first null entry, so any entries
            // after it are not disposed.
            for (int i = 0; i < Count; i++)
            {
                ITask task = Get(i);
                if (task == null)
                {
                    break;
                }
                task.Dispose();
            }
        }

        /// <summary>
        /// Each child is cloned as well, and the copies are added to the new group.
        /// </summary>
        public override object Clone()
        {
            TaskGroup group = base.Clone() as TaskGroup;
            foreach (ITask item in this)
            {
                group.Add(item.Clone() as ITask);
            }
            return group;
        }

        #endregion

        #region Event

        private bool bRaiseCollectionChanged = true;

        void listTask_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Cleared only by ReadXml while it refills the list, so that bulk load raises no
            // CollectionChanged events.
            if (bRaiseCollectionChanged == false)
            {
                return;
            }
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        void task_Alert(object sender, TaskAlertEventArgs e)
        {
            ReportAlert(e);
            OnTaskAlert(sender, e);
        }

        void task_ProgressChanged(object sender, TaskProgressChangedEventArgs e)
        {
            ReportProgress(sender as ITask, e);
            OnTaskProgressChanged(sender, e);
        }

        /// <summary>
        /// A stop from any child is routed to OnTaskStopped, which by default throws
        /// TaskStopException.
        /// </summary>
        void task_Stopped(object sender, TaskStoppedEventArgs e)
        {
            OnTaskStopped();
        }

        #endregion

        /// <summary>
        /// 获取当前可用的子任务数
        /// </summary>
        /// <returns></returns>
        protected virtual int GetAvailableTaskCount()
        {
            return this.Count;
        }

        /// <summary>
        /// 该任务是否可以执行
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        protected virtual bool IsTaskAvailable(ITask task)
        {
            return true;
        }

        /// <summary>
        /// Last reported percent for each child, keyed by task; created afresh at the start of
        /// every DoTask, and ReportProgress locks and writes it.
        /// </summary>
        private Dictionary<ITask, int> dicPercent;

        protected virtual void ReportProgress(ITask task, TaskProgressChangedEventArgs e)
        {
            lock (dicPercent)
            {
                dicPercent[task] = e.Percent;

                // Each available child owns an equal slice of the range. Example: with 0 to 100
                // and 4 children, each slice is 25, so one child at 100 and another at 50 give 0 +
                // 25 + 12.5 = 37.5, which Math.Round turns into 38.
                double subPerPercent = 1.0 / GetAvailableTaskCount() * (MaxinumPercent - MininumPercent);
                double totalPercent = MininumPercent;
                foreach (var item in dicPercent)
                {
                    totalPercent += item.Value * subPerPercent / 100;
                }

                // Overwrites the child's event args with the group total, so the same args object
                // passed on now carries the group figure instead of the child's.
                e.Percent = (int)Math.Round(totalPercent);

                this.ReportProgress(e);
            }
        }

        protected virtual void OnTaskStopped()
        {
            // Throwing here propagates out of task_Stopped, the handler for the child's Stopped
            // event.
            throw new TaskStopException();
        }

        protected virtual void DoTask()
        {
            // A new dictionary per run means progress from an earlier run never counts towards
            // this one.
            dicPercent = new Dictionary<ITask, int>();
            for (int i = 0; i < Count; i++)
            {
                ITask task = Get(i);
                if (task == null)
                {
                    // A null entry ends the whole run, so tasks after it are never started.
                    break;
                }
                try
                {
                    if (ReportChildrenLifetime)
                        this.ReportInfomation(string.Format("开始执行第 {0} 项子任务: {1}", i + 1, task.Name));

                    InstallTask(task);

                    // The continue still runs the finally block, so a skipped task is uninstalled
                    // and its end message is reported.
                    if (!IsTaskAvailable(task))
                        continue;

                    // Runs the child with this group's IsValidateMode; the loop goes on to the
                    // next child only after Start returns.
                    task.Start(IsValidateMode);
                }
                finally
                {
                    UninstallTask(task);
                    if (ReportChildrenLifetime)
                        this.ReportInfomation(string.Format("第 {0} 项子任务执行结束: {1}", i + 1, task.Name));
                }
            }
        }

        #region IXmlSerializable 成员

        public override System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // Reads in the same order WriteXml writes: steps past the start element, fills this
            // group's own properties, steps into the Tasks element, reads the wrapped list and
            // then closes Tasks.
            reader.Read();
            Serializer.Deserialize(reader, this);
            reader.Read();
            KeyValue<string, ObservableCollection<ITask>> value = new KeyValue<string, ObservableCollection<ITask>>();
            Serializer.Deserialize(reader, value);
            reader.ReadEndElement();

            bRaiseCollectionChanged = false;//为true会导致反序列化很慢，因为执行了NotifyCollectionChangedAction.Reset操作
            if (value.Value != null)
            {
                foreach (var item in value.Value)
                {
                    // Items are appended to whatever the list already holds; no event handlers are
                    // attached here, only in DoTask.
                    listTask.Add(item);
                }
            }
            // Restored before the outer end element is read, so later list changes notify
            // listeners again.
            bRaiseCollectionChanged = true;
            reader.ReadEndElement();
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes this group's own properties first, then a Tasks element whose content is the
            // list wrapped in a KeyValue named Tasks, which ReadXml unwraps again.
            Serializer.Serialize(writer, this);
            writer.WriteStartElement("Tasks");
            Serializer.Serialize(writer, new KeyValue<string, ObservableCollection<ITask>>("Tasks", listTask));
            writer.WriteEndElement();
        }

        #endregion
    }
}
