namespace BrataNex
{
    /// <summary>
    /// 任务开始事件处理委托
    /// </summary>
    public delegate void TaskStartedEventHandler(object sender, TaskStartedEventArgs e);
}
