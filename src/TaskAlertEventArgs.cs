/*
 * Carries an alert's grade, text and an optional state object; Task.Start puts the caught
 * exception in UserState for Exception-grade alerts.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 任务提醒事件参数
    /// </summary>
    public class TaskAlertEventArgs : EventArgs
    {
        /// <summary>
        /// 提醒级别
        /// </summary>
        public eMessageGrade Grade { get; set; }

        /// <summary>
        /// 提醒内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 用户状态
        /// </summary>
        public object UserState { get; set; }

        /// <summary>
        /// Leaves Grade at the enum's default value and Message null.
        /// </summary>
        public TaskAlertEventArgs()
        {
        }

        public TaskAlertEventArgs(eMessageGrade grade, string message)
        {
            Grade = grade;
            Message = message;
        }
    }
}
