namespace BrataNex
{
    /// <summary>
    /// 超时事件处理委托
    /// </summary>
    public delegate void DetentionElapsedEventHandler(object sender, DetentionElapsedEventArgs e);
}
