/*
 * The base for tasks. Start runs the subclass's OnGo inside a fixed sequence of events: Started,
 * then Completed with Result on success, Stopped when a stop was requested, or an Exception alert
 * and Terminated on any other exception, and always Ended. Stop only sets a flag, which takes
 * effect when Start checks it before OnGo or when OnGo calls ReportProgress. Changes inside the
 * Argument object are relayed as ArgumentPropertyChanged, and Clone and the XML methods both go
 * through Serializer.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;

namespace BrataNex
{
    /// <summary>
    /// 任务基类
    /// </summary>
    [Serializable]
    public abstract class Task : ITask
    {
        #region Fields

        private string _Name; //任务名称
        private object _Argument; //任务参数
        /// <summary>
        /// Marked volatile so that a Stop call from another thread is seen by the thread running
        /// Start.
        /// </summary>
        private volatile bool isStopPending; //是否请求停止

        #endregion Fields

        #region Properties

        /// <summary>
        /// 获取或设置任务名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 获取或设置任务参数
        /// </summary>
        public object Argument
        {
            get { return _Argument; }
            set
            {
                // The old argument is detached before the new one is attached, so only the current
                // argument's changes are relayed; setting null, as Dispose does, just detaches.
                INotifyPropertyChanged argument = _Argument as INotifyPropertyChanged;
                if (argument != null)
                    argument.PropertyChanged -= new PropertyChangedEventHandler(argument_PropertyChanged);
                _Argument = value;
                argument = _Argument as INotifyPropertyChanged;
                if (argument != null)
                    argument.PropertyChanged += new PropertyChangedEventHandler(argument_PropertyChanged);
                NotifyPropertyChanged("Argument");
            }
        }

        /// <summary>
        /// 获取任务执行的结果
        /// </summary>
        public object Result { get; protected set; }

        /// <summary>
        /// 获取是否为验证模式
        /// </summary>
        public bool IsValidateMode { get; private set; }

        #endregion Properties

        #region Events

        public event TaskStartedEventHandler Started;

        public event TaskEndedEventHandler Ended;

        public event TaskCompletedEventHandler Completed;

        public event TaskTerminatedEventHandler Terminated;

        public event TaskStoppedEventHandler Stopped;

        public event TaskAlertEventHandler Alert;

        public event TaskProgressChangedEventHandler ProgressChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangedEventHandler ArgumentPropertyChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// 开始执行
        /// </summary>
        /// <param name="validateMode">是否为验证模式</param>
        public void Start(bool validateMode)
        {
            IsValidateMode = validateMode;
            try
            {
                if (Started != null)
                    Started(this, new TaskStartedEventArgs());
                // A stop requested before Start skips OnGo: Started is raised, then Stopped and
                // Ended.
                if (isStopPending)
                    throw new TaskStopException();

                OnGo();

                // An exception thrown by a Completed handler is caught below, so Terminated can
                // follow Completed.
                if (Completed != null)
                    Completed(this, new TaskCompletedEventArgs(Result));
            }
            catch (TaskStopException)
            {
                if (Stopped != null)
                    Stopped(this, new TaskStoppedEventArgs());
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Exceptions other than ThreadAbortException are reported as an Exception-grade
                // alert carrying the exception in UserState, then Terminated; the exception is not
                // rethrown.
                ReportAlert(new TaskAlertEventArgs(eMessageGrade.Exception, ex.Message) { UserState = ex });
                if (Terminated != null)
                    Terminated(this, new TaskTerminatedEventArgs(ex));
            }
            finally
            {
                // Clearing the flag here means a stop applies to one run only, and the next Start
                // runs normally.
                isStopPending = false;
                if (Ended != null)
                    Ended(this, new TaskEndedEventArgs());
            }
        }

        /// <summary>
        /// 请求停止
        /// </summary>
        public virtual void Stop()
        {
            isStopPending = true;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public virtual void Reset()
        {
            // Only Result is cleared; Name and Argument are kept.
            Result = null;
        }

        public virtual void Dispose()
        {
            Argument = null;
        }

        /// <summary>
        /// 复制任务及其保存的属性
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Copies through XML. Public read-write properties such as Name, Argument and subclass
            // settings like CountTask.Steps are carried over, while Result and IsValidateMode are
            // not, since their setters are not public. The type needs a public parameterless
            // constructor.
            Task task = (Task)Activator.CreateInstance(GetType());
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                Serializer.Serialize(writer, this);
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
                Serializer.Deserialize(reader, task);
            return task;
        }

        /// <summary>
        /// 报告进度，已请求停止时停止任务
        /// </summary>
        /// <param name="e">参数</param>
        protected void ReportProgress(TaskProgressChangedEventArgs e)
        {
            // This is where OnGo notices Stop: the TaskStopException unwinds OnGo and Start raises
            // Stopped, so a task that never reports progress runs to the end.
            if (isStopPending)
                throw new TaskStopException();
            if (ProgressChanged != null)
                ProgressChanged(this, e);
        }

        /// <summary>
        /// 报告提醒
        /// </summary>
        /// <param name="e">参数</param>
        protected void ReportAlert(TaskAlertEventArgs e)
        {
            if (Alert != null)
                Alert(this, e);
        }

        /// <summary>
        /// 报告信息
        /// </summary>
        /// <param name="message">信息</param>
        protected void ReportInfomation(string message)
        {
            ReportAlert(new TaskAlertEventArgs(eMessageGrade.Infomation, message));
        }

        /// <summary>
        /// 通知属性数值变化
        /// </summary>
        /// <param name="propertyName">属性的名称</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        protected abstract void OnGo();

        private void argument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ArgumentPropertyChanged != null)
                ArgumentPropertyChanged(sender, e);
        }

        #endregion Methods

        #region IXmlSerializable接口实现

        public virtual XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            // The reader starts on the wrapper element. Read steps into it, Deserialize reads the
            // inner element that WriteXml wrote and named after the type, and ReadEndElement
            // consumes the wrapper's end tag.
            reader.Read();
            Serializer.Deserialize(reader, this);
            reader.ReadEndElement();
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            // Writes a whole element named after the task's type inside the wrapper supplied by
            // the caller.
            Serializer.Serialize(writer, this);
        }

        #endregion IXmlSerializable接口实现
    }
}
