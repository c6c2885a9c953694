namespace BrataNex
{
    /// <summary>
    /// 消息事件处理委托
    /// </summary>
    public delegate void MessageEventHandler(object sender, MsgEventArgs e);
}
