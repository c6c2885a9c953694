namespace BrataNex
{
    /// <summary>
    /// 任务完成事件处理委托
    /// </summary>
    public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs e);
}
