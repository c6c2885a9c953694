/*
 * Carries a progress percentage and a free state object. Nothing here bounds Percent, so its scale
 * is up to the reporting task; CountTask passes the step number as state.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 任务进度变化事件参数
    /// </summary>
    public class TaskProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 进度百分比
        /// </summary>
        public int Percent { get; set; }

        /// <summary>
        /// 用户状态
        /// </summary>
        public object UserState { get; set; }

        public TaskProgressChangedEventArgs(int percent, object userState)
        {
            Percent = percent;
            UserState = userState;
        }
    }
}
