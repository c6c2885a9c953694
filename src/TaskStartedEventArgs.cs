using System;

namespace BrataNex
{
    /// <summary>
    /// 任务开始事件参数
    /// </summary>
    public class TaskStartedEventArgs : EventArgs
    {
    }
}
