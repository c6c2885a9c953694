/*
 * Carries the result a task reported on completion; Task.Start fills it from Result after OnGo
 * returns, and it cannot be changed afterwards.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 任务完成事件参数
    /// </summary>
    public class TaskCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 任务执行的结果
        /// </summary>
        public object Result { get; private set; }

        public TaskCompletedEventArgs(object result)
        {
            Result = result;
        }
    }
}
