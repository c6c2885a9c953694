namespace BrataNex
{
    /// <summary>
    /// 任务提醒事件处理委托
    /// </summary>
    public delegate void TaskAlertEventHandler(object sender, TaskAlertEventArgs e);
}
