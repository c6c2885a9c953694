using System;

namespace BrataNex
{
    /// <summary>
    /// 任务停止事件参数
    /// </summary>
    public class TaskStoppedEventArgs : EventArgs
    {
    }
}
