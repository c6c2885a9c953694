namespace BrataNex
{
    /// <summary>
    /// 任务进度变化事件处理委托
    /// </summary>
    public delegate void TaskProgressChangedEventHandler(object sender, TaskProgressChangedEventArgs e);
}
