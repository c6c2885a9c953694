/*
 * Tracks the state of one running task so it can be bound to and saved as XML. Assigning a task
 * subscribes the context to the task's start, end, completion, stop, alert and progress events.
 * Each private task_ handler forwards to a protected virtual On* method, which updates progress,
 * result, the busy flag, the outcome flags and the alert list. Every property change goes through
 * NotifyPropertyChanged, which runs the OnPropertyChanged hook and then raises PropertyChanged.
 * SynchronousObject guards replacing the task or alert list, adding alerts and writing XML, so it
 * must exist before either setter runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#region BrataNex

using BrataNex;

#endregion BrataNex

namespace BrataNex
{
    /// <summary>
    /// 任务执行的上下文
    /// </summary>
    public class TaskContext : INotifyPropertyChanged, IXmlSerializable, IDisposable
    {
        #region Fields

        /// <summary>
        /// Changed only through SetTask, which moves the event subscriptions from the old task to
        /// the new one; writing this field directly would leave handlers attached to the wrong
        /// task.
        /// </summary>
        private ITask _Task; //关联的任务
        private int _CurrentPercent; //当前进度
        private object _CurrentUserState; //当前用户状态
        private object _Result; //任务执行的结果
        private bool _IsBusy; //是否被占用
        private bool _HasCompleted; //是否完成
        private bool _HasException; //是否產生异常
        private bool _HasError; //是否產生错误
        private bool _HasWarn; //是否產生告警
        private bool _HasStopped; //是否被停止
        /// <summary>
        /// Holds every alert raised since the last Reset; its CollectionChanged subscription is
        /// managed by SetAlerts, so replace it through the Alerts property rather than this field.
        /// </summary>
        private ObservableCollection<TaskAlertEventArgs> _Alerts; //提醒列表

        #endregion Fields

        #region Properties

        /// <summary>
        /// 获取或设置关联的任务
        /// </summary>
        public ITask Task
        {
            get { return _Task; }
            // Assigning the current task again does nothing; assigning null unsubscribes from the
            // previous task and leaves the context detached.
            set { SetTask(value); }
        }

        /// <summary>
        /// 获取同步基础
        /// </summary>
        public object SynchronousObject { get; private set; }

        /// <summary>
        /// 获取提醒列表
        /// </summary>
        public ObservableCollection<TaskAlertEventArgs> Alerts
        {
            get { return _Alerts; }
            // Every assignment raises a change notification, even when the same collection is
            // assigned again, because SetAlerts makes no equality check.
            set { SetAlerts(value); }
        }

        /// <summary>
        /// 获取或设置当前进度
        /// </summary>
        public int CurrentPercent
        {
            get { return _CurrentPercent; }
            set
            {
                // Skips the notification when the value is unchanged, so setting 40 twice in a row
                // raises PropertyChanged only once.
                if (_CurrentPercent == value)
                    return;

                _CurrentPercent = value;

                NotifyPropertyChanged("CurrentPercent");
            }
        }

        /// <summary>
        /// 获取或设置当前用户状态
        /// </summary>
        [XmlIgnore]
        public object CurrentUserState
        {
            get { return _CurrentUserState; }
            set
            {
                // For object values == compares references, so two separately boxed equal values,
                // such as two boxed 5s, count as different and still raise a notification.
                if (_CurrentUserState == value)
                    return;

                _CurrentUserState = value;

                NotifyPropertyChanged("CurrentUserState");
            }
        }

        /// <summary>
        /// 获取或设置任务执行的结果
        /// </summary>
        [XmlIgnore]
        public object Result
        {
            get { return _Result; }
            set
            {
                if (_Result == value)
                    return;

                _Result = value;

                NotifyPropertyChanged("Result");
            }
        }

        /// <summary>
        /// 获取或设置是否被占用
        /// </summary>
        [XmlIgnore]
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy == value)
                    return;

                _IsBusy = value;

                NotifyPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool HasCompleted
        {
            get { return _HasCompleted; }
            set
            {
                if (_HasCompleted == value)
                    return;

                _HasCompleted = value;

                NotifyPropertyChanged("HasCompleted");
            }
        }

        /// <summary>
        /// 任务过程中是否抛出异常
        /// </summary>
        public bool HasException
        {
            get { return _HasException; }
            set
            {
                if (_HasException == value)
                    return;

                _HasException = value;

                NotifyPropertyChanged("HasException");
            }
        }

        /// <summary>
        /// 任务过程中是否产生错误
        /// </summary>
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                if (_HasError == value)
                    return;

                _HasError = value;

                NotifyPropertyChanged("HasError");
            }
        }

        /// <summary>
        /// 任务过程中是否产生告警
        /// </summary>
        public bool HasWarn
        {
            get { return _HasWarn; }
            set
            {
                if (_HasWarn == value)
                    return;

                _HasWarn = value;

                NotifyPropertyChanged("HasWarn");
            }
        }

        /// <summary>
        /// 任务过程中是否被停止
        /// </summary>
        public bool HasStopped
        {
            get { return _HasStopped; }
            set
            {
                if (_HasStopped == value)
                    return;

                _HasStopped = value;

                NotifyPropertyChanged("HasStopped");
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// 属性值变化的后触发
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Ctor

        /// <summary>
        /// 初始化一个TaskContext类型的实例
        /// </summary>
        public TaskContext()
            : this(null)
        {
        }

        /// <summary>
        /// 使用任务初始化一个TaskContext类型的实例
        /// </summary>
        /// <param name="task">任务</param>
        public TaskContext(ITask task)
        {
            // Created first because SetAlerts and SetTask both lock on it, and locking a null
            // reference throws.
            SynchronousObject = new object();

            // Assigned through the property so the collection's CollectionChanged is subscribed
            // from the start; this first SetAlerts call passes the still-null field to Uninstall,
            // which returns at once.
            Alerts = new ObservableCollection<TaskAlertEventArgs>();

            // From the parameterless constructor this passes null, which equals the null field, so
            // SetTask returns without subscribing anything.
            Task = task;
        }

        #endregion Ctor

        #region Methods

        /// <summary>
        /// 安装
        /// </summary>
        protected virtual void Install()
        {
            // Install runs from SetTask after the new task is stored, so a null task simply means
            // there is nothing to subscribe to.
            if (_Task == null)
                return;

            _Task.Started += new TaskStartedEventHandler(task_Started);
            _Task.Ended += new TaskEndedEventHandler(task_Ended);
            _Task.Completed += new TaskCompletedEventHandler(task_Completed);
            _Task.Terminated += new TaskTerminatedEventHandler(task_Terminated);
            _Task.Stopped += new TaskStoppedEventHandler(task_Stopped);
            _Task.Alert += new TaskAlertEventHandler(task_Alert);
            _Task.ProgressChanged += new TaskProgressChangedEventHandler(task_ProgressChanged);
            _Task.PropertyChanged += new PropertyChangedEventHandler(task_PropertyChanged);
            _Task.ArgumentPropertyChanged += new PropertyChangedEventHandler(task_ArgumentPropertyChanged);
        }

        /// <summary>
        /// 卸载
        /// </summary>
        protected virtual void Uninstall()
        {
            if (_Task == null)
                return;

            // Removal works with fresh delegate instances because C# matches delegates by target
            // and method; each line pairs with one in Install, and any handler added there must be
            // removed here too, or the old task keeps this context alive and keeps updating it.
            _Task.Started -= new TaskStartedEventHandler(task_Started);
            _Task.Ended -= new TaskEndedEventHandler(task_Ended);
            _Task.Completed -= new TaskCompletedEventHandler(task_Completed);
            _Task.Terminated -= new TaskTerminatedEventHandler(task_Terminated);
            _Task.Stopped -= new TaskStoppedEventHandler(task_Stopped);
            _Task.Alert -= new TaskAlertEventHandler(task_Alert);
            _Task.ProgressChanged -= new TaskProgressChangedEventHandler(task_ProgressChanged);
            _Task.PropertyChanged -= new PropertyChangedEventHandler(task_PropertyChanged);
            _Task.ArgumentPropertyChanged -= new PropertyChangedEventHandler(task_ArgumentPropertyChanged);
        }

        private void Install(ObservableCollection<TaskAlertEventArgs> alerts)
        {
            if (alerts == null)
                return;

            // Only the subscription is made here; the collection's contents are left untouched.
            alerts.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(alerts_CollectionChanged);
        }

        private void Uninstall(ObservableCollection<TaskAlertEventArgs> alerts)
        {
            if (alerts == null)
                return;

            alerts.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(alerts_CollectionChanged);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public virtual void Reset()
        {
            // Clears alerts and outcome flags and sets progress to 0, but leaves Result and IsBusy
            // as they are; OnStarted sets IsBusy right after calling this.
            Alerts.Clear();

            HasCompleted = false;
            HasException = false;
            HasError = false;
            HasStopped = false;
            HasWarn = false;
            CurrentPercent = 0;
            CurrentUserState = null;

            // The associated task is reset as well, so resetting the context also resets its task.
            if (Task != null)
                Task.Reset();
        }

        public virtual void Dispose()
        {
            // Going through the Task property runs SetTask, which unsubscribes every task event
            // before the reference is dropped.
            this.Task = null;
            this.Alerts.Clear();
        }

        /// <summary>
        /// 通知属性数值变化
        /// </summary>
        /// <param name="propertyName">属性的名称</param>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // The virtual hook runs before subscribers hear of the change, so a subclass sees each
            // change first.
            OnPropertyChanged(propertyName);

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> lambda)
        {
            // LambdaPropertyNotifier receives the lambda and a callback that routes back into the
            // string overload, so the hook and the event run just as they do for a name passed
            // directly.
            LambdaPropertyNotifier.NotifyPropertyChanged(lambda,
                name => NotifyPropertyChanged(name));
        }

        #endregion Methods

        #region Handlers

        /// <summary>
        /// 当属性值发生变化时调用
        /// </summary>
        /// <param name="propertyName">属性的名称</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// 当进度发生变化时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnProgressChanged(object sender, TaskProgressChangedEventArgs e)
        {
            // Each value is compared before assignment; the setters compare as well, so an
            // unchanged percent or the same user state object raises no notification.
            if (CurrentPercent != e.Percent)
                CurrentPercent = e.Percent;

            if (CurrentUserState != e.UserState)
                CurrentUserState = e.UserState;
        }

        /// <summary>
        /// 当任务被终止时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnStopped(object sender, TaskStoppedEventArgs e)
        {
            // Only ever set to true here; it stays true until Reset clears it when the next run
            // starts.
            HasStopped = true;
        }

        /// <summary>
        /// 当任务完成时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnCompleted(object sender, TaskCompletedEventArgs e)
        {
            // HasCompleted is raised before Result is stored, so a listener reacting to
            // HasCompleted still reads the previous Result.
            HasCompleted = true;
            Result = e.Result;
        }

        /// <summary>
        /// 当任务产生提醒时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnAlert(object sender, TaskAlertEventArgs e)
        {
            // Only the insertion is locked, on the same object WriteXml locks, so alerts are not
            // added while their user states are being blanked and restored; the flag updates below
            // run outside the lock.
            lock (SynchronousObject)
            {
                Alerts.Add(e);
            }
            // Warn, Error and Exception each set their own flag, and any other grade is only
            // recorded in the list; flags are never cleared here, so one error alert keeps
            // HasError true for the rest of the run.
            switch (e.Grade)
            {
                case eMessageGrade.Warn:
                    HasWarn = true;
                    break;

                case eMessageGrade.Error:
                    HasError = true;
                    break;

                case eMessageGrade.Exception:
                    HasException = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 当任务结束时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnEnded(object sender, TaskEndedEventArgs e)
        {
            // Only the busy flag changes here; the outcome flags and Result keep the values the
            // run left them with.
            IsBusy = false;
        }

        /// <summary>
        /// 当任务开始时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnStarted(object sender, TaskStartedEventArgs e)
        {
            // Reset runs first so the alerts, flags and progress of the previous run are gone
            // before IsBusy turns true for the new one.
            Reset();

            IsBusy = true;
        }

        /// <summary>
        /// 当任务异常终止时触发
        /// </summary>
        /// <param name="sender">事件发布者</param>
        /// <param name="e">参数</param>
        protected virtual void OnTerminated(object sender, TaskTerminatedEventArgs e)
        {
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnArgumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnAlertsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion Handlers

        #region IXmlSerializable接口实现

        /// <summary>
        ///  返回描述该类被序列化成XML的数据的XmlSchema
        /// </summary>
        /// <returns></returns>
        public virtual XmlSchema GetSchema()
        {
            // Returning null is the usual answer for IXmlSerializable, where the schema is not
            // supplied through this method.
            return null;
        }

        /// <summary>
        /// 根据传入的XmlReader构造类本身
        /// </summary>
        /// <param name="reader"></param>
        public virtual void ReadXml(XmlReader reader)
        {
            // Moves past the wrapper element's start tag, fills this instance in place, then
            // consumes the matching end tag so the reader stands after this element.
            reader.Read();
            Serializer.Deserialize(reader, this);
            reader.ReadEndElement();
        }

        /// <summary>
        /// 将类的属性写为xml节点
        /// </summary>
        /// <param name="writer">写入对象</param>
        public virtual void WriteXml(XmlWriter writer)
        {
            // Each alert's UserState is set to null before writing and restored afterwards,
            // so the saved alerts carry none and the live alerts keep theirs.
            lock (SynchronousObject)
            {
                // Saved in list order so the restore loop can put each user state back by index.
                List<object> userStates = new List<object>();
                foreach (TaskAlertEventArgs item in Alerts)
                {
                    userStates.Add(item.UserState);
                    item.UserState = null;
                }

                try
                {
                    // Restoration sits in finally, so the live alerts get their user states back
                    // even when serialization throws.
                    Serializer.Serialize(writer, this);
                }
                finally
                {
                    // Index i matches the i-th alert saved above, which holds only while the list
                    // is unchanged during serialization; additions through OnAlert wait on the
                    // same lock.
                    for (int i = 0; i < userStates.Count; i++)
                        Alerts[i].UserState = userStates[i];
                }
            }
        }

        #endregion IXmlSerializable接口实现

        #region Handlers

        /// <summary>
        /// Each private handler only forwards to its virtual On* method; Install and Uninstall
        /// subscribe these exact methods, so overriding an On* method changes behaviour without
        /// touching the subscriptions.
        /// </summary>
        private void task_ProgressChanged(object sender, TaskProgressChangedEventArgs e)
        {
            OnProgressChanged(sender, e);
        }

        private void task_Stopped(object sender, TaskStoppedEventArgs e)
        {
            OnStopped(sender, e);
        }

        private void task_Completed(object sender, TaskCompletedEventArgs e)
        {
            OnCompleted(sender, e);
        }

        private void task_Alert(object sender, TaskAlertEventArgs e)
        {
            OnAlert(sender, e);
        }

        private void task_Ended(object sender, TaskEndedEventArgs e)
        {
            OnEnded(sender, e);
        }

        private void task_Started(object sender, TaskStartedEventArgs e)
        {
            OnStarted(sender, e);
        }

        private void task_Terminated(object sender, TaskTerminatedEventArgs e)
        {
            OnTerminated(sender, e);
        }

        private void task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(sender, e);
        }

        private void task_ArgumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnArgumentPropertyChanged(sender, e);
        }

        private void alerts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnAlertsCollectionChanged(sender, e);
        }

        #endregion Handlers

        #region Setters

        private void SetTask(ITask task)
        {
            lock (SynchronousObject)
            {
                // Reassigning the current task returns before any unsubscribe or resubscribe work
                // is done.
                if (task == _Task)
                    return;

                // The old task is unsubscribed before the field changes, because Uninstall works
                // on whatever _Task holds at that moment.
                Uninstall();

                _Task = task;

                Install();
            }
        }

        private void SetAlerts(ObservableCollection<TaskAlertEventArgs> value)
        {
            lock (SynchronousObject)
            {
                // The old collection loses the handler before the new one gains it, so changes to
                // a replaced list no longer reach OnAlertsCollectionChanged.
                Uninstall(_Alerts);

                _Alerts = value;

                Install(_Alerts);

                NotifyPropertyChanged("Alerts");
            }
        }

        #endregion Setters
    }
}
