namespace BrataNex
{
    /// <summary>
    /// 任务结束事件处理委托
    /// </summary>
    public delegate void TaskEndedEventHandler(object sender, TaskEndedEventArgs e);
}
