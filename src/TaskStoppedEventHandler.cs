namespace BrataNex
{
    /// <summary>
    /// 任务停止事件处理委托
    /// </summary>
    public delegate void TaskStoppedEventHandler(object sender, TaskStoppedEventArgs e);
}
