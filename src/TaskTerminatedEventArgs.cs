/*
 * Event data carrying the exception that ended a task abnormally; the constructor sets it and it
 * stays read-only afterwards.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 任务异常终止事件参数
    /// </summary>
    public class TaskTerminatedEventArgs : EventArgs
    {
        /// <summary>
        /// 异常
        /// </summary>
        public Exception Exception { get; private set; }

        public TaskTerminatedEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
