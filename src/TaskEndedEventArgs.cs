using System;

namespace BrataNex
{
    /// <summary>
    /// 任务结束事件参数
    /// </summary>
    public class TaskEndedEventArgs : EventArgs
    {
    }
}
