namespace BrataNex
{
    /// <summary>
    /// 任务异常终止事件处理委托
    /// </summary>
    public delegate void TaskTerminatedEventHandler(object sender, TaskTerminatedEventArgs e);
}
