using System;

namespace BrataNex
{
    /// <summary>
    /// 任务停止异常
    /// </summary>
    public class TaskStopException : Exception
    {
    }
}
