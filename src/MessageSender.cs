using System;

namespace BrataNex
{
    /// <summary>
    /// 消息发送器
    /// </summary>
    public class MessageSender : IDisposable
    {
        /// <summary>
        /// 收到消息
        /// </summary>
        public event MessageEventHandler Received;

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息主题内容</param>
        public void Send(object sender, MsgEventArgs e)
        {
            MessageEventHandler handler = Received;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            Received = null;
        }
    }
}
